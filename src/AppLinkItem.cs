/*
 * A tappable store-link tile: SetTag names the object, localizes the title and sets the icon from
 * a short key, then makes a click open the store for that key. OpenMarket looks the key up in the
 * static table, logs an analytics event and passes the URL to the OS.
 */
using UnityEngine;
using System.Linq;
using System.Collections.Generic;

using Evrerel.Interface;

public class AppLinkItem:Button {
	public SpriteText appTitle;
	public Sprite appIcon;
	
    private static Dictionary<string, string> apppath = new Dictionary<string, string>() {
        {"solarwalk", "com.renranix.SolarWalk"},
        {"solarwalkfree", "com.renranix.SolarWalkFree"},
        {"starwalk", "com.renranix.StarWalk"},
        {"starwalk2", "com.renranix.StarWalk2"},
        {"evrerel", "Evrerel Technology"},
        {"wtq", "com.renranix.WhatTheQuote"}
    };
	
	public void SetTag(string tag) {
		gameObject.name = tag;
		appTitle.Text = Localization.Localize(tag + "_app");
		appIcon.textureName = tag;
        // Each SetTag call adds another handler, so the handlers stack up if it runs more than
        // once.
        OnButtonClick += delegate(Button button) {
            OpenMarket(tag, true);
        };
	}
	
    public static void OpenMarket(string tag, bool showInsideApp) {
        // A key missing from the table throws KeyNotFoundException from the dictionary indexer.
        string url = apppath[tag];
        Debug.Log("Open Market: " + url);
        // A value containing "com." is used as a package id and opens a details page; any other
        // value opens a publisher search.
        if (url.Contains("com.")) {
            url = "market://details?id=" + url;
        } else {
            url = "market://search?q=pub:" + url;
        }
        FlurryAgent.Instance.logEvent("Open market", new Dictionary<string, string> { { "Url", url } });
        Application.OpenURL(url);
    }
}
