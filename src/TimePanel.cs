/*
 * Shows a count of seconds as mm:ss and turns the arrow once per minute, e.g. 125 gives "02:05"
 * and 30 degrees.
 */
using UnityEngine;
using Evrerel.Interface;

public class TimePanel : Control
{
	public SpriteText timeText;

	public Sprite arrowSprite;

	public void UpdateTime (int time)
	{
		this.timeText.Text = (time / 60).ToString ("D2") + ":" + (time % 60).ToString ("D2");
		this.arrowSprite.transform.localRotation = Quaternion.AngleAxis ((float)time % 60f / 60f * 360f, Vector3.back);
	}
}
