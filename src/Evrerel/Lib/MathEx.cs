using UnityEngine;

namespace Evrerel.Lib
{
	public static class MathEx
	{
		/// <summary>
		/// Moves v towards target by at most step, stopping on the target.
		/// </summary>
		public static void go_to(ref float v, float target, float step)
		{
			if (Mathf.Abs(target - v) <= step)
				v = target;
			else
				v += Mathf.Sign(target - v) * step;
		}
	}
}
