namespace Evrerel.Interface
{
	/// <summary>
	/// Plain textured sprite: the single quad of SpriteBase.
	/// </summary>
	public class Sprite : SpriteBase
	{
	}
}
