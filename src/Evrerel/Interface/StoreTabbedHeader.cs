/*
 * Lays store tabs out as equal-width slots centered in the header, with one header line instance
 * filling the space on each side. AddTab creates a tab from a prefab and registers it both in the
 * local list and with the base tab control. OnLayout gives every tab the widest desired width,
 * shrinking it when the row doesn't fit, and the character size that fits the widest title. The
 * left line runs up to the selected tab and the right line starts after it. Awake creates the
 * list, so it must run before AddTab.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

namespace Evrerel.Interface
{
	public class StoreTabbedHeader : TabControl
	{
		private List<StoreTab> tabItems;
		private Control leftSpace;
		private Control rightSpace;
	
		public StoreTabbedHeader()
		{
		}

		public override void Awake()
		{
			base.Awake();
	
			tabItems = new List<StoreTab>();
			
			// One prefab is loaded and instantiated twice, for the left and right lines.
			UnityEngine.Object prefabHeaderLine = Resources.Load("Prefabs/Interface/Store/TabbedHeader/StoreHeaderLine");
			
			GameObject headerLineLeft = UnityEngine.Object.Instantiate(prefabHeaderLine) as GameObject;
			headerLineLeft.transform.parent = transform;
			leftSpace = headerLineLeft.GetComponent<Control>();
			
			GameObject headerLineRight = UnityEngine.Object.Instantiate(prefabHeaderLine) as GameObject;
			headerLineRight.transform.parent = transform;
			rightSpace = headerLineRight.GetComponent<Control>();
		}
	
		public override void Start()
		{
			base.Start();

			leftSpace.Anchor = new Control.anchor[2];
			rightSpace.Anchor = new Control.anchor[2];
		}
	
		void Update()
		{
		}
	
		public void SelectItem(int index)
		{
			// Selection goes through the tab's own click handler rather than by setting state
			// directly.
			tabItems[index].OnButtonClick(tabItems[index]); 
		}
	
		public int SelectedIndex
		{
			get
			{
				// IndexOf gives -1 when the selected element isn't in the list.
				return tabItems.IndexOf((StoreTab)this.GetSelected());
			}
		}
	
		public void AddTab(string tabName)
		{
			GameObject newTab = UnityEngine.Object.Instantiate(Resources.Load("Prefabs/Interface/Store/TabbedHeader/StoreTab")) as GameObject;
			newTab.transform.parent = transform;
			
			StoreTab storeTab = newTab.GetComponent<StoreTab>();
			tabItems.Add(storeTab);
	
			// The object keeps the raw tab name, which StoreTabbedView uses as its content key
			// through sender.name.
			newTab.name = tabName;
			storeTab.Title = Localization.Localize(tabName, "store");
			
			this.AddElement(storeTab);
			storeTab.Anchor = new Control.anchor[2];
		}
	
		public override void OnLayout()
		{
			// step 1:
			// let each tab to count its desired length
			// find bigger tab
			var desiredSizes = new float[tabItems.Count];
			float desiredMaxSize = 0.0f;
			int widerTabIndex = -1;
			// Strict comparison keeps the first of equal widths; because DesiredTabSize is at
			// least 100, the first tab always sets widerTabIndex.
			for(int i = 0; i < tabItems.Count; ++i)
			{
				desiredSizes[i] = tabItems[i].DesiredTabSize;
				if(desiredMaxSize < desiredSizes[i])
				{
					desiredMaxSize = desiredSizes[i];
					widerTabIndex = i;
				}
			}
			
			float desiredWidth = 0.0f;
			float selfWidth = get_size(true).x;
						
			// step 2:
			// fit tabs to self width
			// zero tabs edge case
			if (tabItems.Count == 0)
			{
				// With no tabs the left line spans the whole width and the right line starts at
				// the far edge with zero width.
				leftSpace.DesignSize.x = selfWidth;
				leftSpace.BorderMin.x = 0.0f;
				rightSpace.BorderMin.x = selfWidth;
				rightSpace.DesignSize.x = selfWidth - rightSpace.BorderMin.x;
				return;
			}
	
			const float tabsOffset = 4.0f;
			// Gaps of 4 sit only between tabs: 3 tabs give 8.
			var linesWidth = (tabItems.Count - 1) * tabsOffset; 

			// When the row overflows, each tab gets an equal share of the width left after gaps:
			// 300 wide with three tabs of 110 gives (300 - 8) / 3, passed through WholePixel.
			if (desiredMaxSize * tabItems.Count + linesWidth > selfWidth)
				desiredMaxSize = WholePixel((selfWidth - linesWidth) / tabItems.Count);
	
			// step 3:
			// fit text on tabs to its max tab width by character size scaling
	
			var characterSize = tabItems[widerTabIndex].FitText(desiredMaxSize);
			// Every tab gets the size fitted to the widest title, so all titles show at one size.
			foreach(var tabItem in tabItems)
			{
				tabItem.CharacterSize = characterSize;
			}
	
			
			// final width calculate
			desiredWidth = desiredMaxSize * tabItems.Count + linesWidth;
			// rounding to be integer to prevent blurring in one-pixel interval
			var borderMinX = WholePixel((selfWidth - desiredWidth) / 2);
	
			// Spans the margin plus every tab and gap before the selected one. With width 400 and
			// three 110 tabs the margin is 31, so selecting tab 1 gives 31 + 110 + 4 = 145.
			leftSpace.DesignSize.x = borderMinX + SelectedIndex * desiredMaxSize + SelectedIndex * tabsOffset;
			leftSpace.BorderMin.x = 0.0f;
			
			var currentTabBorderMinX = borderMinX;
			for(int i = 0; i < tabItems.Count; ++i)
			{
				// Tab i starts at margin + i × width + i × gap: in that example 31, 145 and 259.
				tabItems[i].BorderMin.x = currentTabBorderMinX + i * tabsOffset;
				tabItems[i].DesignSize.x = desiredMaxSize;
				currentTabBorderMinX += desiredMaxSize;
			}
			
			// Starts where the selected tab ends, 145 + 110 = 255, and takes the rest, 145.
			rightSpace.BorderMin.x = leftSpace.DesignSize.x + desiredMaxSize;
			rightSpace.DesignSize.x = selfWidth - rightSpace.BorderMin.x; 
		}
		
		public int TabCount
		{
			get
			{
				// Zero before Awake has created the list.
				if(tabItems == null)
					return 0;
				
				return tabItems.Count;
			}
		}
	}    
}
