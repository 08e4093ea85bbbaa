/*
 * Tweens a value of type T from a source to a target over a duration. StartAnimation sets both
 * ends, the time and the easing curve. The caller then feeds frame deltas to Update, which returns
 * that frame's value and keeps it in Current. Subclasses only define how two values blend from a
 * pair of weights.
 */
using System;
using UnityEngine;
using Evrerel.Lib;

public abstract class AnimatedEntity<T>
{	
	public delegate void OnFinishDelegate();

	public OnFinishDelegate OnFinish;

	public abstract T Interpolate(T x1, T x2, float alpha1, float alpha2);

	/// <summary>
	/// Fraction of the duration still left, running from 1 down to 0. At 0, which is also the state
	/// before any StartAnimation, Update returns target.
	/// </summary>
	private float time;
	private float progress;
	private bool processing;

	public T target = default(T);
	public T src = default(T);

	private T current = default(T);

	public float wholeTime = 1f;
	public Curve curve;
	
	public void StopAnimation()
	{
		if(processing)
		{
			processing = false;
			if(OnFinish != null)
				OnFinish();
		}
	}

	public void StartAnimation(T targetEntity, T srcEntity, Curve animationCurve = Curve.NonLinear, float animationTime = 1f)
	{
		time = 1f;
		progress = 0;
		target = targetEntity;
		current = src = srcEntity;
		wholeTime = animationTime;
		curve = animationCurve;
		processing = true;
        // A zero duration snaps straight to the target; processing is already true here, so
        // OnFinish fires inside this call.
        if (wholeTime == 0)
        {
            time = 0;
            progress = 1.0f;
            current = target;
            StopAnimation();
        }
	}

	public T Update(float deltaTime)
	{
        // The call whose step brings time to 0 returns target without firing OnFinish. The next
        // call fires it here, and only once, because StopAnimation clears processing.
        if (time == 0)
            StopAnimation();

		if(time == 0)
            return (current = target);
		
		if(wholeTime > 0)
		{
			// Example: wholeTime 2 and deltaTime 0.5 move time from 1 to 0.75, so progress is
			// 0.25. The cosine ease turns that into 0.146, giving weights of 0.854 for src and
			// 0.146 for target. A duration below zero skips straight to target.
			time = Mathf.Max(0, time - deltaTime / wholeTime);
			if (time > 0)
			{
				progress = 1 - time;
				if(curve == Curve.NonLinear)
					progress = (Mathf.Cos((1-progress) * Mathf.PI) * 0.5f) + 0.5f;
				return (current = Interpolate(src, target, 1 - progress, progress));
			}
		}
		
		time = 0;
		progress = 1;
		return (current = target);
	}
	
	public bool Processing 
	{
		get { return processing; }
	}

	public T Current
	{
		get { return current; }
	}
	
	public float Progress
	{
		get { return progress; }
	}
	
	public float PartElapsed
	{
		get { return (1 - time); }
	}
	
	public float PartLeft
	{
		get {  return time; }
	}
}

public class AnimatedFloat : AnimatedEntity<float>
{
	public override float Interpolate(float x1, float x2, float alpha1, float alpha2)
	{
		return x1 * alpha1 + x2 * alpha2;
	}
}

public class AnimatedDouble : AnimatedEntity<double>
{
	public override double Interpolate(double x1, double x2, float alpha1, float alpha2)
	{
		return x1 * alpha1 + x2 * alpha2;
	}
}

public class AnimatedVector3 : AnimatedEntity<Vector3>
{
	public override Vector3 Interpolate(Vector3 x1, Vector3 x2, float alpha1, float alpha2)
	{
		return x1 * alpha1 + x2 * alpha2;
	}
}

public class AnimatedVector2 : AnimatedEntity<Vector2>
{
	public override Vector2 Interpolate(Vector2 x1, Vector2 x2, float alpha1, float alpha2)
	{
		return x1 * alpha1 + x2 * alpha2;
	}
}

public class AnimatedVector3D : AnimatedEntity<Vector3D>
{
	public override Vector3D Interpolate(Vector3D x1, Vector3D x2, float alpha1, float alpha2)
	{
		return x1 * alpha1 + x2 * alpha2;
	}
}

public class AnimatedVector4D : AnimatedEntity<Vector4D>
{
	public override Vector4D Interpolate(Vector4D x1, Vector4D x2, float alpha1, float alpha2)
	{
		return x1 * alpha1 + x2 * alpha2;
	}
}

public class AnimatedVector4 : AnimatedEntity<Vector4>
{
	public override Vector4 Interpolate(Vector4 x1, Vector4 x2, float alpha1, float alpha2)
	{
		return x1 * alpha1 + x2 * alpha2;
	}
}

public class AnimatedQuaternion : AnimatedEntity<Quaternion>
{
	public override Quaternion Interpolate(Quaternion x1, Quaternion x2, float alpha1, float alpha2)
	{
		// Only the target weight is used, and Slerp follows the arc between the two rotations.
		return Quaternion.Slerp(x1, x2, alpha2);
	}
}
