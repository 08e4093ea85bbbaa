using RectInfo = RectsManager.RectInfo;

namespace Evrerel.Interface
{
	/// <summary>
	/// Screen-level control. A blur effect may ask it whether it must redraw, feed it the appearance
	/// progress and take the rectangles it covers.
	/// </summary>
	public class Panel : Control
	{
		public virtual bool NeedRedraw(float animationState)
		{
			return false;
		}

		public virtual void UpdateAppearanceProgress(float animationState)
		{
		}

		public virtual RectInfo[] Rects()
		{
			return new RectInfo[0];
		}
	}
}
