/*
 * Holds three double coordinates, with component-wise addition and scaling by a float.
 */
namespace Evrerel.Lib
{
	/// <summary>
	/// Double-precision twin of UnityEngine.Vector3.
	/// </summary>
	public struct Vector3D
	{
		public double x, y, z;

		public Vector3D(double x, double y, double z)
		{
			this.x = x;
			this.y = y;
			this.z = z;
		}

		public static Vector3D operator +(Vector3D a, Vector3D b)
		{
			return new Vector3D(a.x + b.x, a.y + b.y, a.z + b.z);
		}

		/// <summary>
		/// The float factor widens to double before each product, so (1, 2, 3) * 0.5f gives (0.5,
		/// 1, 1.5).
		/// </summary>
		public static Vector3D operator *(Vector3D a, float f)
		{
			return new Vector3D(a.x * f, a.y * f, a.z * f);
		}
	}
}
