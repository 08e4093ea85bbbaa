/// <summary>
/// Easing of an AnimatedEntity: NonLinear eases in and out along a cosine, Linear does not.
/// </summary>
public enum Curve
{
	Linear,
	NonLinear
}
