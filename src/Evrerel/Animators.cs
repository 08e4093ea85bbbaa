/*
 * Composable time-driven animations: each Animator is stepped by calling Update with a frame delta
 * and does no work once HasEnded is true. Single runs an action once, Lerp feeds an interpolated
 * value to a callback over a duration, Queue steps its children one after another, and Parallel
 * steps all its children with the same delta. Composites call their children's Update, so the base
 * guard keeps finished children idle.
 */
using UnityEngine;
using System;
using System.Linq;
using System.Collections.Generic;

namespace Evrerel
{
	public abstract class Animator
	{
		public abstract bool HasEnded { get; }

		/// <summary>
		/// Update on a finished animator is a no-op, so composites can keep calling it on children
		/// that have already ended.
		/// </summary>
		public void Update(float deltaTime)
		{
			if (!HasEnded)
			{
				UpdateImpl(deltaTime);
			}
		}

		protected abstract void UpdateImpl(float deltaTime);

		public static Animator Single(Action action)
		{
			return new SingleAnimator(action);
		}

		public static Animator Lerp(float x0, float x1, float speed, Action<float> action)
		{
			return new LerpAnimator(x0, x1, speed, action);
		}

		public static Animator Queue(params Animator[] animators)
		{
			return new QueueAnimator(animators);
		}

		public static Animator Parallel(params Animator[] animators)
		{
			return new ParallelAnimator(animators);
		}
	}

	internal class LerpAnimator : Animator
	{
		private float _x0;
		private float _x1;
		private float _currentTime;
		private float _duration;
		private Action<float> _action;

		public LerpAnimator(float x0, float x1, float speed, Action<float> action)
		{
			_x0 = x0;
			_x1 = x1;
			_currentTime = 0.0f;
			// Duration is distance over speed: going from 0 to 10 at speed 5 takes 2 seconds. If
			// x0 equals x1 the duration is zero, so the animator starts out ended and the action
			// is never called.
			_duration = Math.Abs(x0 - x1) / speed;
			_action = action;
		}

		public override bool HasEnded { get { return _currentTime >= _duration; } }

		protected override void UpdateImpl(float deltaTime)
		{
			_currentTime += deltaTime;
			// Past the duration the callback gets exactly x1 rather than an extrapolated value;
			// with the numbers above, a total time of 0.5 yields Lerp(0, 10, 0.25) = 2.5.
			_action(HasEnded ? _x1 : Mathf.Lerp(_x0, _x1, _currentTime / _duration));
		}
	}

	internal class SingleAnimator : Animator
	{
		private bool _hasEnded;
		private Action _action;

		public SingleAnimator(Action action)
		{
			_hasEnded = false;
			_action = action;
		}

		public override bool HasEnded
		{
			get
			{
				return _hasEnded;
			}
		}

		protected override void UpdateImpl(float deltaTime)
		{
			_hasEnded = true;
			_action();
		}
	}

	internal class QueueAnimator : Animator
	{
		private Animator[] _animators;
		private int _currentAnimatorIndex;

		public QueueAnimator(params Animator[] animators)
		{
			_animators = animators;
			_currentAnimatorIndex = 0;
		}

		public override bool HasEnded { get { return _currentAnimatorIndex >= _animators.Length; } }

		protected override void UpdateImpl(float deltaTime)
		{
			// Only one child is stepped per update. A child that ends here moves the index on, and
			// the next child first runs on the following update.
			CurrentAnimator.Update(deltaTime);
			if (CurrentAnimator.HasEnded)
				_currentAnimatorIndex++;
		}

		private Animator CurrentAnimator { get { return _animators[_currentAnimatorIndex]; } }
	}

	internal class ParallelAnimator : Animator
	{
		private Animator[] _animators;

		public ParallelAnimator(params Animator[] animators)
		{
			_animators = animators;
		}

		/// <summary>
		/// An empty set counts as ended, because All is true when there are no elements.
		/// </summary>
		public override bool HasEnded { get { return _animators.All(x => x.HasEnded); } }

		protected override void UpdateImpl(float deltaTime)
		{
			foreach (var a in _animators)
				a.Update(deltaTime);
		}
	}
}
