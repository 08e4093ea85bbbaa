namespace Evrerel.Lib
{
	/// <summary>
	/// Double-precision twin of UnityEngine.Quaternion (used by Space rotation models).
	/// </summary>
	public struct QuaternionD
	{
		public double x, y, z, w;
	}
}
