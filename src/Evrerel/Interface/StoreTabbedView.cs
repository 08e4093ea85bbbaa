/*
 * Pairs a StoreTabbedHeader with content objects kept by tab title and parented under a content
 * control. A header selection deactivates the content stored under the header's Selected key,
 * raises TabSelectionChanged with the header's SelectedIndex, then activates the content named by
 * the clicked tab. The header is hidden while at most one tab exists.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

namespace Evrerel.Interface
{
	public class StoreTabbedView : Control
	{
		private StoreTabbedHeader tabHeader;
		private Dictionary<string, GameObject> contentObjects;

		private Control contentView;

		public event Action<int> TabSelectionChanged;

		public StoreTabbedView()
		{
		}
		
		public override void Awake()
		{
			base.Awake();

			contentObjects = new Dictionary<string, GameObject>();
			
			tabHeader = this.GetChild<StoreTabbedHeader>("StoreTabbedHeader");
			contentView = this.GetChild<Control>("StoreTabbedContent");

			tabHeader.OnElementSelected += new TabControl.OnSelectedDelegate(TabSelected);
						
		}
	
		void Update () { }
	
		public override void OnLayout()
		{
		    // hide tab header  
		    if (contentObjects.Count > 1)
			{
				tabHeader.alpha = 1.0f;
				// Shown, the header's height sets the content's top border; hidden, the content
				// takes the header's own BorderMax.y.
				contentView.BorderMax.y = tabHeader.DesignSize.y;
			}
			else
			{
				tabHeader.alpha = 0.0f;
				contentView.BorderMax.y = tabHeader.BorderMax.y;
			}
		}
		
		public void AddTab(string title, GameObject content)
		{
			tabHeader.AddTab(title);
			// The key is the raw title, matching the tab object's name; a repeated title replaces
			// the content entry while the header still adds a second tab.
			contentObjects[title] = content;
			content.transform.parent = contentView.gameObject.transform;
		}
	
		private void TabSelected(TabControl who, CheckBox sender)
		{
			Audio.PlayClick();
			
			contentObjects[tabHeader.Selected].SetActive(false);
	
			if (TabSelectionChanged != null)
				TabSelectionChanged(tabHeader.SelectedIndex);
	
			contentObjects[sender.name].SetActive(true);
		}
	
		public void SelectTab(int index)
		{
			tabHeader.SelectItem(index);
		}
	}    
}
