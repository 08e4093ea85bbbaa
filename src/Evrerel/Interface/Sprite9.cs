namespace Evrerel.Interface
{
	/// <summary>
	/// Nine-slice sprite: the borders, in design units, are kept at their size while the centre
	/// stretches. The nine-cell mesh is MaskedSprite's; here the quad of SpriteBase stands for it.
	/// </summary>
	public class Sprite9 : SpriteBase
	{
		public float BorderLeft, BorderRight, BorderTop, BorderBottom;
	}
}
