/*
 * Four-component double vector with component-wise addition and float scaling, each returning a
 * new value.
 */
namespace Evrerel.Lib
{
	/// <summary>
	/// Double-precision twin of UnityEngine.Vector4.
	/// </summary>
	public struct Vector4D
	{
		public double x, y, z, w;

		public Vector4D(double x, double y, double z, double w)
		{
			this.x = x;
			this.y = y;
			this.z = z;
			this.w = w;
		}

		public static Vector4D operator +(Vector4D a, Vector4D b)
		{
			return new Vector4D(a.x + b.x, a.y + b.y, a.z + b.z, a.w + b.w);
		}

		/// <summary>
		/// The float factor is widened to double before each product.
		/// </summary>
		public static Vector4D operator *(Vector4D a, float f)
		{
			return new Vector4D(a.x * f, a.y * f, a.z * f, a.w * f);
		}
	}
}
