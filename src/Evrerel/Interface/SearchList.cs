/*
 * A scrolling list whose sections, rows, sizes and content all come from an ISearchProvider
 * queried with the current tabIndex. Rows handed to WillItemDestroy are parked in a static pool
 * shared by every SearchList and reused by CreateItem, which rewrites the text, icons, click
 * handlers and colors on each row it returns. Clicks are forwarded to the provider or to the
 * SearchView found by name in the scene, and they are ignored while that view is closing.
 */
using UnityEngine;
using System.Collections.Generic;

namespace Evrerel.Interface
{
    public class SearchList : ListControl
    {
        public ISearchProvider searchProvider;
        public int tabIndex;
        private SearchView searchView;

        public override void Awake()
        {
            // This runs before base.Awake and overwrites any serialized value. Every provider
            // query uses whatever tabIndex holds, which is -2 until it is assigned.
            tabIndex = -2;

            base.Awake();
            // Requires an active scene object named SearchView with a SearchView component; clicks
            // later use its IsClosing flag and OpenGroup.
            searchView = GameObject.Find("SearchView").GetComponent<SearchView>();
        }

        public override int SectionCount ()
        {
            return searchProvider.GetSectionsCount(tabIndex);
        }

        public override int ItemCount (int section)
        {
            return searchProvider.GetItemsCount (tabIndex, section);
        }

        /// <summary>
        /// Because the pool is static, a row released by one list can be handed out by another list
        /// showing any tab.
        /// </summary>
        static List<GameObject> cacheItems = new List<GameObject>();

        public override bool WillItemDestroy (Control ctrl, int section, int index)
        {
            // The row object stays alive in the pool instead of being recreated, and false is
            // returned to the base list for this row.
            cacheItems.Add(ctrl.gameObject);
            return false;
        }

        public override Control CreateHeader (int section)
        {
            var sSection = searchProvider.GetSearchSection(tabIndex, section);

            if (sSection == null)
            {
                // A section the provider does not describe gets no header object.
                return null;
            }

            string path = searchProvider.SectionHeaderPrefabPath;
            GameObject headerObj = (GameObject)GameObject.Instantiate(Resources.Load(path));

            SpriteText txt = headerObj.transform.Find("title").gameObject.GetComponent<SpriteText>();
            txt.Text = sSection.Title;

            // Keeps the prefab's local x and y but sets the header's z to the list's world z minus
            // 2.
            headerObj.transform.localPosition = new Vector3(headerObj.transform.localPosition.x, headerObj.transform.localPosition.y, transform.position.z - 2.0f);
            
            Utils.ColorizeRecursively(headerObj.transform, Styles.Instance.ColorByKey);
            
            return headerObj.GetComponent<Control>();
        }

        public override float GetHeaderSpace (int section)
        {
            return searchProvider.GetSectionHeaderSpace(tabIndex, section);
        }

        public override Control CreateItem (int section, int index)
        {
            var sItem = searchProvider.GetSearchItem(tabIndex, section, index);

            GameObject itemObj;
            ListItem item;
            
            // A pooled row keeps its right-hand details control and its left icon from its last
            // use; the steps below overwrite every field that varies per row. Rows destroyed since
            // they were parked (with their list or the scene) are dropped from the pool.
            cacheItems.RemoveAll(row => row == null);
            if (cacheItems.Count > 0)
            {
                // Rows are taken oldest first. A pooled row keeps the prefab it was built from, so
                // the provider's prefab path is consulted only when the pool is empty.
                itemObj = cacheItems[0];
                cacheItems.RemoveAt(0);
                item = itemObj.GetComponent<ListItem>();
            }
            else
            {
                string path = searchProvider.GetItemPrefabPath(tabIndex, section, index);
                
                itemObj = (GameObject)GameObject.Instantiate(Resources.Load(path));
                item = itemObj.GetComponent<ListItem>();
                
                itemObj.transform.position = transform.position;

                string groupControlPath = searchProvider.GetItemGroupControlPrefabPath(tabIndex, section, index);
                
                ListItemDetails groupControl = (GameObject.Instantiate(Resources.Load(groupControlPath)) as GameObject).GetComponent<ListItemDetails>();
                // The details control is pinned to the far side of the row and centered, and its
                // local z is zeroed below so it lies in the row's plane.
                groupControl.Anchor = new[] { Control.anchor.MAX_SIDE, Control.anchor.CENTER };
                item.Right = groupControl;

                Vector3 newPos = groupControl.transform.localPosition;
                newPos.z = 0f;
                groupControl.transform.localPosition = newPos;
            }
            
            // Configuring icon
            
            if (item.Right != null)
            {
                var safeGroupIcon = item.Right.GetComponent<ListItemDetails>();
                if (safeGroupIcon != null)
                {
                    var type = searchProvider.GetItemDetailType(tabIndex, section, index);
                    safeGroupIcon.CurrentType = type;

                    item.UpdateBorders();

                    // The handler is replaced on every reuse, so it reports this row's section and
                    // index rather than those from the row's earlier use.
                    safeGroupIcon.OnDetailClick = delegate(Button who)
                    {
                        OnItemDetailButtonClick(section, index);
                    };
                }
            }

            // Configuring click
            
            Button itemButton = itemObj.GetComponent<Button>();
            
            itemButton.OnButtonClick = delegate {
                OnItemClick(section, index);
            };
            
            // Configuring text
            
            item.Text = sItem.Title;
            item.Comment = sItem.Comment;

            // Configuring picture

            var customIcon = searchProvider.GetCustomIcon(tabIndex, section, index);
            Sprite customIconSprite = null;

            if (customIcon == null)
            {
                var pic = sItem.Icon;

                Sprite icon = item.Left as Sprite;
                if (item.Left != null)
                {
                    // An existing left control is kept only when it is exactly a Sprite and there
                    // is a picture to show. It is detached before Destroy because Destroy takes
                    // effect only at the end of the frame.
                    if (pic == null || item.Left.GetType() != typeof(Sprite))
                    {
                        item.Left.transform.parent = null;
                        GameObject.Destroy(item.Left.gameObject);
                        icon = null;
                        
                        if (pic == null)
                            item.Left = icon;
                    }
                }
                
                // When pic is set and the old icon was dropped or absent, a new icon is built from
                // the provider's icon prefab; in either case the texture is replaced.
                if (pic != null)
                {
                    if (icon == null)
                    {
                        string groupIconPath = searchProvider.GetItemIconPrefabPath(tabIndex, section, index);
                        
                        icon = (GameObject.Instantiate(Resources.Load(groupIconPath)) as GameObject).GetComponent<Sprite>();
                        item.Left = icon;
                    }
                    
                    if (icon != null)
                    {
                        icon.SetTexture(pic);
                    }
                }
            }
            else
            {
                if (item.Left != null)
                {
                    item.Left.transform.parent = null;
                    GameObject.Destroy(item.Left.gameObject);
                }
                
                // A custom icon replaces any left control, and its child named Icon is the only
                // picture whose color tag the provider can change.
                item.Left = customIcon;
                customIconSprite = customIcon.GetChild<Sprite>("Icon");
            }

            if (item.Left != null)
            {
                Vector3 newIconPos = item.Left.transform.localPosition;
                newIconPos.z = 0f;
                item.Left.transform.localPosition = newIconPos;
            }

            // Modifying colorTags

            string textColorTag = item.TextColorTag;
            string commentColorTag = item.CommentColorTag;
            // The starting tags come from the row itself. picColorTag is null when there is no
            // custom icon, and in that case it is not written back.
            string picColorTag = customIconSprite == null ? null : customIconSprite.colorTag;

            // The provider may rewrite any of the three tags by reference, and they are written
            // back before the recursive colorize below.
            searchProvider.ModifyColorTags(tabIndex, section, index, ref textColorTag, ref commentColorTag, ref picColorTag);

            item.TextColorTag = textColorTag;
            item.CommentColorTag = commentColorTag;

            if (customIconSprite != null)
                customIconSprite.colorTag = picColorTag;

            // Colorizing
            
            Utils.ColorizeRecursively(itemObj.transform, Styles.Instance.ColorByKey);
            
            item.MouseControl = sItem.IsAccessible;
            // The last row of each section has no separator.
            item.HasSeparator = !IsLastItemInSection(section, index);

            return item;
        }

        public override float GetItemSpace (int section, int index)
        {
            return searchProvider.GetItemSpace(tabIndex, section, index);
        }

        public override void OnItemClick (int section, int index)
        {
            if (searchView.IsClosing)
                return;

            // The item sound and, for rows that open a group, the group sound are checked
            // separately, so one click can play the click sound twice.
            if (searchProvider.GetPlayClickOnItemAudio(tabIndex, section, index))
                Audio.PlayClick();

            Debug.Log("On item click " + section + " " + index);

            // Rows that open a group take the same path as a press on their details button instead
            // of being selected.
            if (searchProvider.ShouldOpenGroup(tabIndex, section, index))
            {
                OnItemDetailButtonClick(section, index);
            }
            else
            {
                searchProvider.SelectItem(tabIndex, section, index);
            }
        }

        public void OnItemDetailButtonClick(int section, int index)
        {
            if (searchView.IsClosing)
                return;
            
            if (searchProvider.GetPlayClickOnGroupAudio(tabIndex, section, index))
                Audio.PlayClick();

            Debug.Log("On detail button click " + section + " " + index);
            
            searchView.OpenGroup(section, index);
        }
    }
}
