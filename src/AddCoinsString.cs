using UnityEngine;

public class AddCoinsString : Evrerel.Interface.Control {
    
    public Evrerel.Interface.SpriteText amount;
    public Evrerel.Interface.SpriteText description;

	// Use this for initialization
	void Start () {
        // Applies the shared style colors and font sizes to every child once, at start.
        Utils.ChangeStyleRecursively(transform, Styles.Instance.ColorByKey, Styles.Instance.FontSizeByKey);
	}
	
	// Update is called once per frame
	void Update () {
	
	}
}
