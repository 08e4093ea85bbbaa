/*
 * Lays out a quote and its origin text for sharing at a forced scale of 1, re-running the layout
 * every frame.
 */
using UnityEngine;

using Evrerel.Interface;

public class SharingObject : Control {

	public SpriteText Quote;
	public SpriteText Origin;


	// Use this for initialization
	public override void Awake()
	{
		base.Awake();

		Quote.SetExpectedWidthAndHeight(520, 250);
		Origin.SetExpectedWidthAndHeight(520, 100);
	}
	
	void Start () {
		Page.SetForcedScale(transform, 1.0f);
	}

	void Update()
	{
		Layout(null);
	}

	public override void OnLayout()
	{
		// Sets Origin's BorderMax.y to Quote's BorderMax.y plus Quote's measured height.
		Origin.BorderMax.y = Quote.BorderMax.y + Quote.get_size(false).y;
	}
}
