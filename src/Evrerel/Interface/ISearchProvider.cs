using UnityEngine;
using Evrerel;

namespace Evrerel.Interface {
	//
	// ISearchProvider
	//
	// Declares an interface to be implement by game-specific logic providing
	// a search list view with sections and stacks of items, the ability to
	// look up items by its search terms, and tab-based navigation between
	// categories of items.
	//
	public interface ISearchProvider {
	    // Returns the current item group, if there is one
	    int CurrentGroup { get; }
	    
	    // Provides the most recently opened group to the provider
	    void SetCurrentGroup (int tabIndex, int section, int index);
	    
	    // Determines whether grouped browsing is enabled
	    bool GroupMode { get; }
	    
	    // Gets the title string of the group this search provider represents
	    string GroupTitle { get; }
	    
		// Number of sections in a tab (need call SelectTab first)
		int GetSectionsCount(int tabIndex);
		// Number of items in a tab's section (need call SelectTab first)
		int GetItemsCount(int tabIndex, int section);
		// Returns SearchItem structure for item at the given tab's section (need call SelectTab first)
		SearchItem GetSearchItem(int tabIndex, int section, int index);
		// Returns SearchSection structure for the given tab's section (need call SelectTab first)
		SearchSection GetSearchSection(int tabIndex, int section);
		// Executes actions for selecting the given item, returning true if successful
		bool SelectItem(int tabIndex, int section, int index);
		// Determines if a given item will open as a group
		bool ShouldOpenGroup(int tabIndex, int section, int index);
        // Used when updating search results
		void UpdateSearchResults(string str);
		
		// Select tab by index
		void SelectTab(int tabIndex);
        
        // Path to shadow to be inserted/handled at the top of the stacks and group base prefabs
        string PanelShadowPrefabPath { get; }

        /// <summary>
        /// Prefab path for section headers. Like the other prefab path members, it returns a string
        /// path rather than a loaded object, so the caller has to resolve and instantiate it.
        /// </summary>
        string SectionHeaderPrefabPath { get; }
        
        // Hook to optionally, at runtime, change the format string applied to the item's name and comment labels
        void ModifyColorTags (int tabIndex, int section, int index, ref string titleTag, ref string commentTag, ref string iconColorTag);
		// Returns tab buttons available in the scroller
		CheckBox[] GetTabCheckboxes();
        // Returns a unique cache id for a given item (need call SelectTab first)
        string GetItemCacheId(int tabIndex, int section, int index);
        // Returns the prefab for a given item (need call SelectTab first)
        string GetItemPrefabPath (int tabIndex, int section, int index);

        // Returns the prefab for an item that is expected to open up a group (need call SelectTab first)
        string GetItemGroupControlPrefabPath (int tabIndex, int section, int index);

        // Determines which, if any, item detail panel the item is expected to expose (need call SelectTab first)
        ListItemDetails.ItemDetailsType GetItemDetailType(int tabIndex, int section, int index);

        // Returns the prefab for an item's action icon (need call SelectTab first)
        string GetItemIconPrefabPath (int tabIndex, int section, int index);

        // Lets the game specify a custom icon when needed (need call SelectTab first)
        Control GetCustomIcon (int tabIndex, int section, int index);
        
        /// <summary>
        /// Space reserved for a section's header, kept separate from the per-item spacing returned
        /// by GetItemSpace. Like the other per-section queries, it takes tabIndex and section, and
        /// those are meaningful only after SelectTab has been called for that tab.
        /// </summary>
        float GetSectionHeaderSpace (int tabIndex, int section);
        
        // Get the space between items in the given stack. Maps to stack's vSpace field
        float GetItemSpace (int tabIndex, int section, int index);
		
		// Check if an audio clip should play when selecting a search group item 
		bool GetPlayClickOnItemAudio (int tabIndex, int section, int index);
        // Check if an audio clip should play when trying to open a search group
        bool GetPlayClickOnGroupAudio (int tabIndex, int section, int index);
	}
}
