using UnityEngine;
using System.Collections.Generic;
using Evrerel.Interface;

public class MessageCoins : Message {
	
	public List<AddCoinsString> strings;	
	public SpriteText TitleText;
	public Vector3 stringAlignPoint;
	public float spaceTitle;
	
		
	public void ClearStrings() {
		for (int i = 0; i < strings.Count; i++) {
			DestroyImmediate(strings[i].gameObject);
		}
		strings.Clear();
		Layout();
	}
	
	public void AddTitle(string title) {
		TitleText.Text = title;
	}
	
	public void AddString(CoinsAdd ca) {
		AddCoinsString nString = (Instantiate(WTQUtils.CreateTemplate("AddCoinsString")) as GameObject).GetComponent<AddCoinsString>();
		nString.amount.Text = "+ "+ca.amount.ToString();
		nString.description.Text = ca.description;
		nString.gameObject.transform.parent = visibleArea.transform; // add child
		nString.gameObject.transform.localPosition = new Vector3(0, 0, -1);
		strings.Add(nString);
	}
	
	public void Layout() {
		float sp = spaceTitle;
		// An empty title takes no title spacing.
		if (TitleText.Text == null || TitleText.Text == string.Empty) sp = 0;
		float visibleHeight = visibleArea.DesignSize.y;
		float freeSpace = visibleHeight - 2*TitleText.BorderMax.y - TitleText.DesignSize.y - sp;
		// Rows share the space below the title and its spacing but never exceed 18 units; with no
		// strings the division gives infinity and the cap of 18 applies.
		float fontSize = Mathf.Min(WholePixel(freeSpace/strings.Count), 18);
		for (int i = 0; i < strings.Count; i++) {
			strings[i].DesignSize.y = fontSize;
			// Rows are stacked below the title and its spacing, one row height apart.
			strings[i].BorderMax.y = TitleText.BorderMax.y+TitleText.DesignSize.y+sp+ i*fontSize; 
		}
	}
}

public struct CoinsAdd {
	public string description;
	public int amount;
	
	public CoinsAdd (int aamount, string adescription) {
		description = adescription;
		amount = aamount;
	}
}
