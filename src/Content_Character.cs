/*
 * Runs a character-customization menu. It fills a scrolling list with ClothViewItem rows, previews
 * the tapped choice on the scene object named "PresentationCharacter", and saves that choice
 * through System_SimplyData after gold is taken or a rewarded ad finishes. DoAction is the router:
 * "show_default" rebuilds the top-level category list and restores the saved look, any other
 * "show_" name rebuilds the list for one category, and "put_on" charges gold before
 * ProcessClothChange runs. OnClothItemSelected turns a tapped row into either navigation (ids
 * below -1) or a preview, and records selectedClothItem and selectedClothColorId. The color picker
 * callback, the ad callback and ProcessClothChange all read those two fields.
 * UpdateClothViewColors repaints every row as saved, previewed or plain after each change.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Advertisements;
using UnityEngine.UI;

public class Content_Character : IContent
{
    /// <summary>
    /// Cloned once per row by AddClothViewItem. The clone's ClothViewItem component is used without
    /// a null check, so the prefab must carry one.
    /// </summary>
    public GameObject prefab_clothItem;
    /// <summary>
    /// Set back to 0 whenever the top-level list is rebuilt.
    /// </summary>
    public Scrollbar scrollbar_clothView;
    public Transform clothViewContentTransf;
    /// <summary>
    /// The back and wear buttons are hidden on the top-level list and shown once a category list
    /// has been filled.
    /// </summary>
    public GameObject btn_back;
    public GameObject btn_wear;
    /// <summary>
    /// Shown on entry to any DoAction name other than put_on, take_off_cloth and show_default.
    /// </summary>
    public GameObject btn_buyGold;
    /// <summary>
    /// Only its height changes: it is taller for the top-level list and shorter for category lists.
    /// </summary>
    public RectTransform middleBox;
    /// <summary>
    /// The rows on screen, in the order they were added. CleanClothView empties this list and
    /// UpdateClothViewColors walks it.
    /// </summary>
    private List<ClothViewItem> clothItems = new List<ClothViewItem>();
    public Text txt_clothViewTitle;
    /// <summary>
    /// The row being previewed, or null right after show_default. ProcessClothChange does nothing
    /// while this is null.
    /// </summary>
    private ClothViewItem selectedClothItem = null;
    /// <summary>
    /// The channels are written as 0–255 values and divided by 255 because Unity Color expects 0–1.
    /// selectedColor marks the previewed row, activeColor the saved row and defColor every other
    /// row.
    /// </summary>
    private Color selectedColor = new Color(249.0f / 255.0f, 188.0f / 255.0f, 112.0f / 255.0f);
    private Color activeColor = new Color(139.0f / 255.0f, 199.0f / 255.0f, 60.0f / 255.0f);
    private Color defColor = new Color(168.0f / 255.0f, 126.0f / 255.0f, 75.0f / 255.0f);
    /// <summary>
    /// Hidden on every selection and shown again only when the picked addon or clothing variant
    /// supports colors.
    /// </summary>
    public Transform clothColorPicker;
    /// <summary>
    /// For clothing and addons this holds an index into System_Main's cloth color table, and for
    /// skin colors it holds the skin color id. It is saved next to the item id by
    /// ProcessClothChange.
    /// </summary>
    private int selectedClothColorId = 0;

    /// <summary>
    /// Nothing is rebuilt when the content is shown or hidden, so the list built by Awake or by the
    /// last DoAction stays on screen.
    /// </summary>
    public override void OnShow()
    {

    }

    public override void OnHide()
    {

    }

    /// <summary>
    /// Removes every row from clothItems and destroys its GameObject. Unity's Destroy takes effect
    /// at the end of the frame, but each row has already left clothItems, so later repaints only
    /// touch the rows added afterwards.
    /// </summary>
    public void CleanClothView()
    {
        // The loop runs backwards so that removing an entry never shifts entries it has not
        // reached yet.
        for (var i = clothItems.Count - 1; i >= 0 ; i--)
        {
            var item = clothItems[i];
            
            clothItems.Remove(item);
            Destroy(item.gameObject);
            item = null;
        }
    }

    /// <summary>
    /// Clones the row prefab under the list content, stores the uppercased title, the id and the
    /// category on it, and appends it to clothItems. For example, ("Shirts", -7, "def") gives a row
    /// titled "SHIRTS" that OnClothItemSelected sends to "show_shirts". The row is returned so
    /// callers can attach a clothing variant to it.
    /// </summary>
    public ClothViewItem AddClothViewItem(string name, int clothId, string cat)
    {
        var itemGO = Instantiate(prefab_clothItem);
        
        // Passing false for worldPositionStays keeps the prefab's local layout inside the content
        // object instead of keeping its world placement.
        itemGO.transform.SetParent(clothViewContentTransf.transform, false);
        itemGO.transform.localScale = Vector3.one;
        // Turns the clone on, so it shows even if the prefab asset is stored inactive.
        itemGO.active = true;

        ClothViewItem clothItem = itemGO.GetComponent<ClothViewItem>();
        
        clothItem.txt_title.text = name;
        clothItem.txt_title.text = clothItem.txt_title.text.ToUpper();
        clothItem.clothId = clothId;
        clothItem.cat = cat;

        clothItems.Add(clothItem);

        return clothItem;
    }

    /// <summary>
    /// Builds the top-level list on startup. Every serialized reference used by show_default must
    /// therefore be assigned before Awake runs.
    /// </summary>
    private void Awake()
    {
        DoAction("show_default");
    }

    /// <summary>
    /// Handles a tapped row. Ids -6 to -12 are the fixed category rows and map to set actions. Any
    /// other id below -1 is an addon category row whose cat "addon_N" becomes "show_addon_N". Id -1
    /// and ids of zero or more preview the item on the presentation character and recolor the list.
    /// Nothing is saved here.
    /// </summary>
    public void OnClothItemSelected(ClothViewItem item)
    {
        // The picker is hidden first, so a later branch has to re-enable it explicitly for items
        // that take colors.
        clothColorPicker.gameObject.SetActive(false);

        if(item.clothId == -6)//show skins
        {
            DoAction("show_skins");
            return;
        }
        
        if(item.clothId == -7)//show shirts
        {
            DoAction("show_shirts");
            return;
        }
        
        if(item.clothId == -8)//show shoes
        {
            DoAction("show_shoes");
            return;
        }
        
        if(item.clothId == -9)//show legs
        {
            DoAction("show_legs");
            return;
        }
        
        if(item.clothId == -10)//show pants
        {
            DoAction("show_pants");
            return;
        }
        
        if(item.clothId == -11)//show skin_colors
        {
            DoAction("show_skin_colors");
            return;
        }
        
        if(item.clothId == -12)//show models
        {
            DoAction("show_models");
            return;
        }

        // Example: the row with id -52 and cat "addon_2" leads to DoAction("show_addon_2").
        if(item.clothId < -1)
        {
            DoAction("show_" + item.cat);
            return;
        }

        // The character is looked up by name on every tap. If it is absent, nothing is previewed
        // and selectedClothItem keeps its old value.
        var goChar = GameObject.Find("PresentationCharacter");
    
        // Skin rows pass their id straight to CharacterFullBodySkins.SetSkin. The same id is what
        // ProcessClothChange later saves as "skin_id".
        if(item.cat == "skins" && goChar != null)
        {
            selectedClothItem = item;
            
            CharacterFullBodySkins charSkins = goChar.GetComponent<CharacterFullBodySkins>();
            charSkins.SetSkin(item.clothId);
            
            UpdateClothViewColors();
            return;
        }
        else if(item.cat == "models" && goChar != null)
        {
            selectedClothItem = item;
            
            BlockyCharacter charFullChar = goChar.GetComponent<BlockyCharacter>();
            charFullChar.SetModel(item.clothId);
            
            UpdateClothViewColors();
            return;
        }
        else if(item.cat == "skins" && goChar != null)
        {
            selectedClothItem = item;
            
            CharacterFullBodySkins charSkins = goChar.GetComponent<CharacterFullBodySkins>();
            charSkins.SetSkin(item.clothId);
            
            UpdateClothViewColors();
            return;
        }
        else if(goChar != null)
        {
            CharacterAddons charAddons = goChar.GetComponent<CharacterAddons>();
            if(charAddons != null)
            {
                for(var i = 0; i < charAddons.cats.Length; i++)
                {
                    if(item.cat == "addon_cat_" + i)
                    {
                        var list = charAddons.cats[i].list;
                        
                        for(var g = 0; g < list.Length; g++)
                        {
                            var addon = list[g];
                            if(g == item.clothId)
                            {
                                selectedClothItem = item;
                                if(charAddons.isAddonSupportingColors(i, g))
                                {
                                    clothColorPicker.gameObject.SetActive(true);
                                }
                                
                                // If this row is the addon already saved for category i, its saved
                                // color is reapplied; otherwise a random color is tried. Example:
                                // with addon_1 = 3 and addon_color_1 = 5 saved, tapping row 3
                                // shows color 5, while tapping row 4 shows a random color.
                                if(System_SimplyData.GetInt("addon_" + i) == selectedClothItem.clothId)
                                {
                                    selectedClothColorId = System_SimplyData.GetInt("addon_color_" + i);
                                    charAddons.setAddon(i, g, System_Main.ClothColorIdToColor(selectedClothColorId));
                                }
                                else
                                {
                                    // The int overload of Random.Range excludes its upper bound,
                                    // so the result is a valid index from 0 to clothColorId.Length
                                    // - 1.
                                    selectedClothColorId = Random.Range(0, System_Main.clothColorId.Length);
                                    charAddons.setAddon(i, g, System_Main.ClothColorIdToColor(selectedClothColorId));
                                }
                                
                                UpdateClothViewColors();
                                return;
                            }
                        }
                    }
                }
            }
        }

        // Skin color rows store their id in selectedClothColorId as well. Execution continues into
        // the CharacterClothes block below, so a character with both components gets the color on
        // each.
        if(goChar != null && item.cat == "skin_colors")
        {
            selectedClothItem = item;
            
            BlockyCharacter blockyChar = goChar.GetComponent<BlockyCharacter>();
            if(blockyChar != null)
            blockyChar.SetSkinColor(System_Main.SkinColorIdToColor(item.clothId));
            
            selectedClothColorId = item.clothId;
            
            UpdateClothViewColors();
        }

        // Shirts, shoes and legs each set the mesh from the row id first, then a color. The saved
        // color is used when the row is the saved item, and a random one otherwise.
        if(goChar != null)
        {
            CharacterClothes charClothes = goChar.GetComponent<CharacterClothes>();
            if(charClothes != null)
            {
                if(item.cat == "skin_colors")
                {
                    selectedClothItem = item;
                    charClothes.SetSkinColor(System_Main.SkinColorIdToColor(item.clothId));
                }

                // Only rows built by the shirt, shoe, leg and pants lists have variat set, so only
                // those rows can bring up the picker here.
                if(item.variat != null && item.variat.supportColors == true)
                {
                    clothColorPicker.gameObject.SetActive(true);
                }

                if(item.cat == "shirts")
                {
                    charClothes.setShirt(item.clothId);
                    selectedClothItem = item;
                    
                    // This matches the item against its saved key, "cloth_shirt". The shoes and
                    // legs blocks below do the same with their own keys.
                    if(System_SimplyData.GetInt("cloth_shirt") == selectedClothItem.clothId)
                    {
                        selectedClothColorId = System_SimplyData.GetInt("cloth_shirt_colorId");
                        charClothes.setShirtColor(System_Main.ClothColorIdToColor(selectedClothColorId));
                    }
                    else
                    {
                        selectedClothColorId = Random.Range(0, System_Main.clothColorId.Length);
                        charClothes.setShirtColor(System_Main.ClothColorIdToColor(selectedClothColorId));
                    }
                }

                if(item.cat == "shoes")
                {
                    charClothes.setShoes(item.clothId);
                    selectedClothItem = item;
                    
                    if(System_SimplyData.GetInt("cloth_shoes") == selectedClothItem.clothId)
                    {
                        selectedClothColorId = System_SimplyData.GetInt("cloth_shoes_colorId");
                        charClothes.setShoesColor(System_Main.ClothColorIdToColor(selectedClothColorId));
                    }
                    else
                    {
                        selectedClothColorId = Random.Range(0, System_Main.clothColorId.Length);
                        charClothes.setShoesColor(System_Main.ClothColorIdToColor(selectedClothColorId));
                    }
                }

                if(item.cat == "legs")
                {
                    charClothes.setLegs(item.clothId);
                    selectedClothItem = item;
                    
                    if(System_SimplyData.GetInt("cloth_legs") == selectedClothItem.clothId)
                    {
                        selectedClothColorId = System_SimplyData.GetInt("cloth_legs_colorId");
                        charClothes.setLegsColor(System_Main.ClothColorIdToColor(selectedClothColorId));
                    }
                    else
                    {
                        selectedClothColorId = Random.Range(0, System_Main.clothColorId.Length);
                        charClothes.setLegsColor(System_Main.ClothColorIdToColor(selectedClothColorId));
                    }
                }

                // Repaints the list after any clothing preview, including a tap that matched no
                // category.
                UpdateClothViewColors();
            }
        }
    }

    /// <summary>
    /// Applies a color from the picker to the previewed item. Storage is written only when that
    /// item is already the saved one, so recoloring an owned item is kept at once, while a new
    /// item's color is kept only when ProcessClothChange runs.
    /// </summary>
    public void OnCharacterColorPickerChangedColor(int clothColorId)
    {
        selectedClothColorId = clothColorId;

        var goChar = GameObject.Find("PresentationCharacter");
        if(goChar != null)
        {
            CharacterAddons charAddons = goChar.GetComponent<CharacterAddons>();
            if(charAddons != null)
            {
                for(var i = 0; i < charAddons.cats.Length; i++)
                {
                    // When the previewed row belongs to addon category i, the color is applied to
                    // that entry and the method returns without reaching the clothing branch.
                    if(selectedClothItem.cat == "addon_cat_" + i)
                    {
                        var list = charAddons.cats[i].list;
                        
                        for(var g = 0; g < list.Length; g++)
                        {
                            var addon = list[g];
                            if(g == selectedClothItem.clothId)
                            {
                                charAddons.setAddon(i, g, System_Main.ClothColorIdToColor(clothColorId));
                                // The color is stored only when the previewed addon index equals
                                // the saved one for this category.
                                if(System_SimplyData.GetInt("addon_" + i) == selectedClothItem.clothId)
                                {
                                    System_SimplyData.SetInt("addon_color_" + i, clothColorId);
                                }
                                return;
                            }
                        }
                    }
                }
            }
        }

        if(goChar != null)
        {
            CharacterClothes charClothes = goChar.GetComponent<CharacterClothes>();
            if(charClothes != null)
            {
                // With nothing previewed, a picked color only updates selectedClothColorId.
                if(selectedClothItem != null)
                {
                     if(selectedClothItem.cat == "shirts")
                    {
                        charClothes.setShirtColor(System_Main.ClothColorIdToColor(clothColorId));
                        if(System_SimplyData.GetInt("cloth_shirt") == selectedClothItem.clothId)
                        {
                            System_SimplyData.SetInt("cloth_shirt_colorId", clothColorId);
                        }
                    }
                    
                    if(selectedClothItem.cat == "shoes")
                    {
                        charClothes.setShoesColor(System_Main.ClothColorIdToColor(clothColorId));
                        if(System_SimplyData.GetInt("cloth_shoes") == selectedClothItem.clothId)
                        {
                            System_SimplyData.SetInt("cloth_shoes_colorId", clothColorId);
                        }
                    }
                    
                    if(selectedClothItem.cat == "legs")
                    {
                        charClothes.setLegsColor(System_Main.ClothColorIdToColor(clothColorId));
                        if(System_SimplyData.GetInt("cloth_legs") == selectedClothItem.clothId)
                        {
                            System_SimplyData.SetInt("cloth_legs_colorId", clothColorId);
                        }
                    }
                }
            }
        }
    }

    /// <summary>
    /// Resets each row to a white title, a visible splitter and the default background. Then, by
    /// category, it compares the row id with the stored key: the saved row gets activeColor, the
    /// previewed row gets selectedColor and the others stay plain. The saved check runs first, so a
    /// previewed row that is also saved shows activeColor. Rows with other categories, such as
    /// "def", "addon_N" or "pants", keep the default color.
    /// </summary>
    public void UpdateClothViewColors()
    {
        for(var i = 0; i < clothItems.Count; i++)
        {
            ClothViewItem cv = clothItems[i];
            
            cv.splitter.gameObject.SetActive(true);
            cv.txt_title.color = Color.white;
            cv.bg.GetComponent<Image>().color = defColor;
            
            // When the character is not found, addon rows keep the default color, but the category
            // checks below still run from storage alone.
            var goChar = GameObject.Find("PresentationCharacter");
            
            if(goChar != null)
            {
                CharacterAddons charAddons = goChar.GetComponent<CharacterAddons>();
                if(charAddons != null)
                {
                    for(var g = 0; g < charAddons.cats.Length; g++)
                    {
                        if(cv.cat == "addon_cat_" + g)
                        {
                            // The saved addon index for category g is read from key "addon_g".
                            if(System_SimplyData.GetInt("addon_" + g) == cv.clothId)
                            {
                                cv.bg.gameObject.SetActive(true);
                                cv.bg.GetComponent<Image>().color = activeColor;
                            }
                            else if(selectedClothItem == cv)
                            {
                                cv.bg.gameObject.SetActive(true);
                                cv.bg.GetComponent<Image>().color = selectedColor;
                            }
                            else
                            {
                                cv.bg.GetComponent<Image>().color = defColor;
                            }
                            // A row matches at most one category index, so the search stops at the
                            // first match.
                            break;
                        }
                    }
                }
            }
            
            // The categories map to stored keys as follows: skin_colors to skin_color_id, skins to
            // skin_id, shirts to cloth_shirt, models to cloth_model, shoes to cloth_shoes and legs
            // to cloth_legs.
            if(cv.cat == "skin_colors")
            {
                if(System_SimplyData.GetInt("skin_color_id") == cv.clothId)
                {
                    cv.bg.gameObject.SetActive(true);
                    cv.bg.GetComponent<Image>().color = activeColor;
                }
                else if(selectedClothItem == cv)
                {
                    cv.bg.gameObject.SetActive(true);
                    cv.bg.GetComponent<Image>().color = selectedColor;
                }
                else
                {
                    cv.bg.GetComponent<Image>().color = defColor;
                }
            }
            
            if(cv.cat == "skins")
            {
                if(System_SimplyData.GetInt("skin_id") == cv.clothId)
                {
                    cv.bg.gameObject.SetActive(true);
                    cv.bg.GetComponent<Image>().color = activeColor;
                }
                else if(selectedClothItem == cv)
                {
                    cv.bg.gameObject.SetActive(true);
                    cv.bg.GetComponent<Image>().color = selectedColor;
                }
                else
                {
                    cv.bg.GetComponent<Image>().color = defColor;
                }
            }
            
            if(cv.cat == "shirts")
            {
                if(System_SimplyData.GetInt("cloth_shirt") == cv.clothId)
                {
                    cv.bg.gameObject.SetActive(true);
                    cv.bg.GetComponent<Image>().color = activeColor;
                }
                else if(selectedClothItem == cv)
                {
                    cv.bg.gameObject.SetActive(true);
                    cv.bg.GetComponent<Image>().color = selectedColor;
                }
                else
                {
                    cv.bg.GetComponent<Image>().color = defColor;
                }
            }
            
            if(cv.cat == "models")
            {
                if(System_SimplyData.GetInt("cloth_model") == cv.clothId)
                {
                    cv.bg.gameObject.SetActive(true);
                    cv.bg.GetComponent<Image>().color = activeColor;
                }
                else if(selectedClothItem == cv)
                {
                    cv.bg.gameObject.SetActive(true);
                    cv.bg.GetComponent<Image>().color = selectedColor;
                }
                else
                {
                    cv.bg.GetComponent<Image>().color = defColor;
                }
            }

            if(cv.cat == "shoes")
            {
                if(System_SimplyData.GetInt("cloth_shoes") == cv.clothId)
                {
                    cv.bg.gameObject.SetActive(true);
                    cv.bg.GetComponent<Image>().color = activeColor;
                }
                else if(selectedClothItem == cv)
                {
                    cv.bg.gameObject.SetActive(true);
                    cv.bg.GetComponent<Image>().color = selectedColor;
                }
                else
                {
                    cv.bg.GetComponent<Image>().color = defColor;
                }
            }

            if(cv.cat == "legs")
            {
                if(System_SimplyData.GetInt("cloth_legs") == cv.clothId)
                {
                    cv.bg.gameObject.SetActive(true);
                    cv.bg.GetComponent<Image>().color = activeColor;
                }
                else if(selectedClothItem == cv)
                {
                    cv.bg.gameObject.SetActive(true);
                    cv.bg.GetComponent<Image>().color = selectedColor;
                }
                else
                {
                    cv.bg.GetComponent<Image>().color = defColor;
                }
            }
        }
    }

    /// <summary>
    /// Result handler for a rewarded ad. Only a finished ad applies the previewed item, and no gold
    /// is taken on that path. A skipped ad does nothing, and a failed one shows a notice.
    /// </summary>
    public void RewardAd_Callback_PutOn(ShowResult result)
    {
        if(result == ShowResult.Finished)
        {
            ProcessClothChange();
        }
        else if(result == ShowResult.Skipped)
        {

        }
        else if(result == ShowResult.Failed)
        {
            System_UINotification.SafeShow("VIDEO NOT AVAILABLE RIGHT NOW, TRY AGAIN LATER!");
        }
    }

    /// <summary>
    /// Saves the previewed row under its category's keys, together with selectedClothColorId for
    /// models, clothing and addons. For example, shirt row id 4 with color 2 stores cloth_shirt = 4
    /// and cloth_shirt_colorId = 2. Skins and skin colors save only the id. Each save shows a
    /// notice.
    /// </summary>
    private void ProcessClothChange()
    {
      if(selectedClothItem != null)
      {
            if(selectedClothItem.cat == "models")
            {
                System_SimplyData.SetInt("cloth_model", selectedClothItem.clothId);
                System_SimplyData.SetInt("cloth_model_colorId", selectedClothColorId);
                System_UINotification.SafeShow("YOUR CHARACTER HAS BEEN CHANGED");
            }

            if(selectedClothItem.cat == "shirts")
            {
                System_SimplyData.SetInt("cloth_shirt", selectedClothItem.clothId);
                System_SimplyData.SetInt("cloth_shirt_colorId", selectedClothColorId);
                System_UINotification.SafeShow("YOUR SHIRT HAS BEEN CHANGED");
            }

            if(selectedClothItem.cat == "shoes")
            {
                System_SimplyData.SetInt("cloth_shoes", selectedClothItem.clothId);
                System_SimplyData.SetInt("cloth_shoes_colorId", selectedClothColorId);
                System_UINotification.SafeShow("YOUR SHOES HAVE BEEN CHANGED");
            }

            if(selectedClothItem.cat == "legs")
            {
                System_SimplyData.SetInt("cloth_legs", selectedClothItem.clothId);
                System_SimplyData.SetInt("cloth_legs_colorId", selectedClothColorId);
                System_UINotification.SafeShow("YOUR PANTS HAVE BEEN CHANGED");
            }

            if(selectedClothItem.cat == "skin_colors")
            {
                System_SimplyData.SetInt("skin_color_id", selectedClothItem.clothId);
                
                System_UINotification.SafeShow("YOUR SKIN COLOR HAS BEEN CHANGED");
            }
            
            if(selectedClothItem.cat == "skins")
            {
                System_SimplyData.SetInt("skin_id", selectedClothItem.clothId);
                
                System_UINotification.SafeShow("YOUR SKIN HAS BEEN CHANGED");
            }

            // Addon rows are saved as "addon_N" and "addon_color_N" for the category N that
            // matches their cat "addon_cat_N".
            var goChar = GameObject.Find("PresentationCharacter");
            if(goChar != null)
            {
                CharacterAddons charAddons = goChar.GetComponent<CharacterAddons>();
                if(charAddons != null)
                {
                    for(var i = 0; i < charAddons.cats.Length; i++)
                    {
                        if(selectedClothItem.cat == "addon_cat_" + i)
                        {
                           System_SimplyData.SetInt("addon_" + i, selectedClothItem.clothId);
                           System_SimplyData.SetInt("addon_color_" + i, selectedClothColorId);
                           System_UINotification.SafeShow("YOUR APPAREL HAS BEEN CHANGED");
                        }
                    }
                }
            }

            UpdateClothViewColors();
            // Rebuilding the default list reloads everything from storage, so the character then
            // shows exactly what was saved, and the selection is cleared.
            DoAction("show_default");
        }
    }

    /// <summary>
    /// Routes a named action. put_on and take_off_cloth act on the current preview, and
    /// show_default rebuilds the top-level list. Every other name switches to the category layout
    /// and restores the saved model and skin color. Names that match no category list leave the
    /// current rows in place.
    /// </summary>
    public void DoAction(string name)
    {
        if(name == "put_on")
        {
          // ProcessClothChange runs only when TryTakeGold reports success for 15 gold. Otherwise
          // nothing is saved and the preview stays.
          if(System_Gold.TryTakeGold(15))
          {
            ProcessClothChange();
          }
          return;
        }
        
        // Strips shirt, legs and shoes from the preview, using -1, the same id the "None" rows
        // carry. Nothing is written to storage, so the next show_default puts the saved clothes
        // back on.
        if(name == "take_off_cloth")
        {
          var goChar = GameObject.Find("PresentationCharacter");
          if(goChar != null)
          {
            CharacterClothes charClothes = goChar.GetComponent<CharacterClothes>();
            if(charClothes != null)
            {
                charClothes.setLegs(-1);
                charClothes.setShirt(-1);
                charClothes.setShoes(-1);
                UpdateClothViewColors();
            }
          }
          return;
        }

        if(name == "show_default")
        {
            // The top-level list uses this height, and category lists use 228 below.
            middleBox.sizeDelta = new Vector2(middleBox.sizeDelta.x, 354.42f);
            
            scrollbar_clothView.value = 0;
            // Clearing the selection means put_on does nothing until a row is tapped again.
            selectedClothItem = null;

            CleanClothView();

            clothColorPicker.gameObject.SetActive(false);

            btn_wear.SetActive(false);
            btn_buyGold.SetActive(false);
            btn_back.SetActive(false);
            txt_clothViewTitle.text = "APPAREL";
            txt_clothViewTitle.text = txt_clothViewTitle.text.ToUpper();

            // Reapplies every saved clothing item, color, skin color, model and skin, which throws
            // away any unsaved preview.
            var goChar = GameObject.Find("PresentationCharacter");

            if(goChar != null)
            {
                CharacterClothes charClothes = goChar.GetComponent<CharacterClothes>();
                if(charClothes != null)
                {
                    charClothes.setLegs(System_SimplyData.GetInt("cloth_legs"));
                    charClothes.setShirt(System_SimplyData.GetInt("cloth_shirt"));
                    charClothes.setShoes(System_SimplyData.GetInt("cloth_shoes"));

                    charClothes.setLegsColor(System_Main.ClothColorIdToColor(
                                                 System_SimplyData.GetInt("cloth_legs_colorId")));

                    charClothes.setShirtColor(System_Main.ClothColorIdToColor(
                                                 System_SimplyData.GetInt("cloth_shirt_colorId")));

                    charClothes.setShoesColor(System_Main.ClothColorIdToColor(
                                                 System_SimplyData.GetInt("cloth_shoes_colorId")));

                    charClothes.SetSkinColor(System_Main.SkinColorIdToColor(
                                              System_SimplyData.GetInt("skin_color_id")));
                }
            }
                
            // goChar may be null at this point, so each component lookup is guarded separately.
            BlockyCharacter charFullChar = goChar != null ? goChar.GetComponent<BlockyCharacter>() : null;
            if(charFullChar != null)
            {
                charFullChar.setModelAndSkinColorFromPrefs();
            }
             
            CharacterFullBodySkins charSkins = goChar != null ? goChar.GetComponent<CharacterFullBodySkins>() : null;
            if(charSkins != null)
            {
                charSkins.SetSkin(System_SimplyData.GetInt("skin_id"));
            }
            
            // The project type chooses the fixed category rows. BlockyBattleRoyale gets skin color
            // and character. Otherwise, a character with addons gets its addons set up and a Skins
            // row, and one without addons gets the skin color and clothing rows.
            if(CurrentProjectType.type == ProjectType.BlockyBattleRoyale)
            {
                AddClothViewItem("Skin Color", -11, "def");
                AddClothViewItem("Character", -12, "def");
            }
            else
            {
                CharacterAddons charAddons = goChar != null ? goChar.GetComponent<CharacterAddons>() : null;
                if(charAddons != null)
                {
                   charAddons.setupPlayerAddons();
                    AddClothViewItem("Skins", -6, "def");
                }
    
                if(charAddons == null)
                {
                    AddClothViewItem("Skin Color", -11, "def");
                    AddClothViewItem("Shirts", -7, "def");
                    AddClothViewItem("Pants", -9, "def");
                    AddClothViewItem("Shoes", -8, "def");
                }
            }

            // One row is added per addon category, with ids counting down from -50. All of these
            // are below -1 and clear of the fixed ids -6 to -12, so OnClothItemSelected routes
            // them through their cat. Example: three categories give ids -50, -51 and -52 with
            // cats addon_0, addon_1 and addon_2.
            var clothId = -50;//presentation addons

            CharacterAddons charAddonies = goChar != null ? goChar.GetComponent<CharacterAddons>() : null;
            if(charAddonies != null)
            {
                for(var i = 0; i < charAddonies.cats.Length; i++)
                {
                    AddClothViewItem(charAddonies.cats[i].name, clothId, "addon_" + i);
                    clothId--;
                }
            }

            UpdateClothViewColors();
        
        }

        else
        {
            // Category lists use the shorter box, and the buy-gold button becomes visible.
            middleBox.sizeDelta = new Vector2(middleBox.sizeDelta.x, 228);
            btn_buyGold.SetActive(true);

            var goChar = GameObject.Find("PresentationCharacter");
            if(goChar != null)
            {
                BlockyCharacter blockyCharacter = goChar.GetComponent<BlockyCharacter>();
                if(blockyCharacter != null)
                {
                    // Restores the saved model and skin color before listing, so a preview from
                    // another category does not carry over.
                    blockyCharacter.setModelAndSkinColorFromPrefs();
                }
            
                CharacterAddons charAddons = goChar.GetComponent<CharacterAddons>();
                if(charAddons != null)
                {
                    for(var i = 0; i < charAddons.cats.Length; i++)
                    {
                        // A name of the form "show_addon_i" selects category i. Its rows get cat
                        // "addon_cat_i" and their index as id.
                        if(name == "show_addon_" + i)
                        {
                            CleanClothView();

                            txt_clothViewTitle.text = charAddons.cats[i].name;
                            txt_clothViewTitle.text = txt_clothViewTitle.text.ToUpper();

                            var list = charAddons.cats[i].list;
                            for(var g = 0; g < list.Length; g++)
                            {
                                var addon = list[g];

                                // Index 0 is always labelled "None". Unnamed entries get a
                                // generated label; for example, entry 3 of category 1 becomes
                                // "ADDON_1_3" with id 3.
                                if(g == 0)
                                {
                                    AddClothViewItem("None", g, "addon_cat_" + i);
                                }
                                else
                                {
                                    if(addon.name.Length == 0)
                                    {
                                        AddClothViewItem("addon_" + i + "_" + g, g, "addon_cat_" + i);
                                    }
                                    else
                                    {
                                        AddClothViewItem(addon.name, g, "addon_cat_" + i);
                                    }
                                }
                            }

                            UpdateClothViewColors();

                            btn_wear.SetActive(true);
                            btn_back.SetActive(true);
                            return;
                        }
                    }
                }
            }
        
            if(name == "show_skin_colors")
            {
                CleanClothView();
                txt_clothViewTitle.text = "Skin Colors";
                txt_clothViewTitle.text = txt_clothViewTitle.text.ToUpper();

                // Each row id is a skin color id, passed to SkinColorIdToColor and saved as
                // "skin_color_id". The order on screen does not follow id order. TABSBattleRoyale
                // adds more colors.
                AddClothViewItem("Default", 3, "skin_colors");
                AddClothViewItem("Color 1", 4, "skin_colors");
                AddClothViewItem("Color 2", 5, "skin_colors");
                AddClothViewItem("Color 3", 6, "skin_colors");
                AddClothViewItem("Color 4", 7, "skin_colors");
                
                if(CurrentProjectType.type == ProjectType.TABSBattleRoyale)
                {
                     AddClothViewItem("Black", 10, "skin_colors");
                     AddClothViewItem("Red", 8, "skin_colors");
                     AddClothViewItem("Blue", 9, "skin_colors");
                     AddClothViewItem("Green", 11, "skin_colors");
                     AddClothViewItem("Purple", 12, "skin_colors");
                     AddClothViewItem("Orange", 15, "skin_colors");
                }

                UpdateClothViewColors();

                btn_wear.SetActive(true);
                btn_back.SetActive(true);
                return;
            }
            
            if(name == "show_models")
            {
                CleanClothView();
                txt_clothViewTitle.text = "Characters";
                txt_clothViewTitle.text = txt_clothViewTitle.text.ToUpper();
                
                var goCharModels = GameObject.Find("PresentationCharacter");
                if(goCharModels != null)
                {
                    BlockyCharacter blockyChar = goCharModels.GetComponent<BlockyCharacter>();
                    if(blockyChar != null)
                    {
                        // Each row's id is the model's index in blockyChar.skins.
                        for(var i = 0; i < blockyChar.skins.Count; i++)
                        {
                            GameObject skinGO = blockyChar.skins[i];
                            
                            // The display name comes from the GameObject name: a "MS_" prefix is
                            // dropped, "_01" and "_03" are removed, and three names get a space.
                            // Example: "MS_FemaleMedic_01" becomes "FemaleMedic", which matches
                            // FEMALEMEDIC when uppercased, so the row shows "FEMALE MEDIC".
                            var modelName = skinGO.name;
                            
                            if(modelName.StartsWith("MS_"))
                                modelName = modelName.Substring(3);

                            modelName = modelName.Replace("_01", "");
                            modelName = modelName.Replace("_03", "");
                            
                            if(modelName.ToUpper().CompareTo("FEMALEMEDIC") == 0)
                            {
                                modelName = "FEMALE MEDIC";
                            }
                            
                            if(modelName.ToUpper().CompareTo("JUNGLECOMMANDO") == 0)
                            {
                                modelName = "JUNGLE COMMANDO";
                            }
                            
                            if(modelName.ToUpper().CompareTo("SPECIALFORCES") == 0)
                            {
                                modelName = "SPECIAL FORCES";
                            }

                            ClothViewItem clothView = AddClothViewItem(
                                               modelName,
                                               i,
                                               "models");
                                               
                            UpdateClothViewColors();
                        }
                    }
                }
                
                UpdateClothViewColors();
                
                btn_wear.SetActive(true);
                btn_back.SetActive(true);
                return;
            }
        
            if(name == "show_skins")
            {
                CleanClothView();
                txt_clothViewTitle.text = "Skins";
                txt_clothViewTitle.text = txt_clothViewTitle.text.ToUpper();
                                              
                // Each row id goes to SetSkin and is saved as "skin_id". The on-screen order
                // differs from id order.
                AddClothViewItem("Red", 0, "skins");
                AddClothViewItem("Blue", 1, "skins");
                AddClothViewItem("Yellow", 3, "skins");
                AddClothViewItem("Black", 4, "skins");
                AddClothViewItem("Zombie", 2, "skins");
                AddClothViewItem("Orange", 5, "skins");
                AddClothViewItem("Purple", 7, "skins");
                AddClothViewItem("Green", 6, "skins");
                                              
                UpdateClothViewColors();
                                              
                btn_wear.SetActive(true);
                btn_back.SetActive(true);
                return;
            }
        
            if(name == "show_shirts")
            {
                CleanClothView();
                txt_clothViewTitle.text = "Shirts";
                txt_clothViewTitle.text = txt_clothViewTitle.text.ToUpper();

                // The "None" row uses id -1, the same value take_off_cloth passes to setShirt.
                AddClothViewItem("None", -1, "shirts");

                var goCharShirts = GameObject.Find("PresentationCharacter");
                if(goCharShirts != null)
                {
                    CharacterClothes charClothes = goCharShirts.GetComponent<CharacterClothes>();
                    if(charClothes != null)
                    {
                        for(var c = 0; c < charClothes.shirts.Count; c++)
                        {
                            var cloth = charClothes.shirts[c];
                
                            // The row id is the variant's varID rather than its list index, so
                            // setShirt and the saved "cloth_shirt" value both use varID. Attaching
                            // the variant lets the selection handler check supportColors.
                            ClothViewItem clothItem = AddClothViewItem(cloth.name, cloth.varID, "shirts");
                            clothItem.variat = cloth;
                
                            UpdateClothViewColors();
                        }
                    }
                }
                btn_wear.SetActive(true);
                btn_back.SetActive(true);
                return;
            }
        
            if(name == "show_shoes")
            {
                CleanClothView();
                txt_clothViewTitle.text = "Shoes";

                // The shoe list is built the same way as the shirt list, with cat "shoes" and
                // saved key "cloth_shoes".
                AddClothViewItem("None", -1, "shoes");

                var goCharshoes = GameObject.Find("PresentationCharacter");
                if(goCharshoes != null)
                {
                    CharacterClothes charClothes = goCharshoes.GetComponent<CharacterClothes>();
                    if(charClothes != null)
                    {
                        for(var c = 0; c < charClothes.shoes.Count; c++)
                        {
                            var cloth = charClothes.shoes[c];
                
                            ClothViewItem clothItem = AddClothViewItem(cloth.name, cloth.varID, "shoes");
                            clothItem.variat = cloth;
                
                            UpdateClothViewColors();
                        }
                    }
                }
                btn_wear.SetActive(true);
                btn_back.SetActive(true);
                return;
            }
        
            if(name == "show_legs")
            {
                CleanClothView();
                txt_clothViewTitle.text = "Pants";
                txt_clothViewTitle.text = txt_clothViewTitle.text.ToUpper();

                // The legs list is labelled "Pants" and its rows carry cat "legs", which
                // selection, repainting and saving handle under the cloth_legs keys.
                AddClothViewItem("None", -1, "legs");

                var goCharlegs = GameObject.Find("PresentationCharacter");
                if(goCharlegs != null)
                {
                    CharacterClothes charClothes = goCharlegs.GetComponent<CharacterClothes>();
                    if(charClothes != null)
                    {
                        for(var c = 0; c < charClothes.legs.Count; c++)
                        {
                            var cloth = charClothes.legs[c];
                
                            ClothViewItem clothItem = AddClothViewItem(cloth.name, cloth.varID, "legs");
                            clothItem.variat = cloth;
                
                            UpdateClothViewColors();
                        }
                    }
                }
                btn_wear.SetActive(true);
                btn_back.SetActive(true);
                return;
            }
        
            if(name == "show_pants")
            {
                CleanClothView();
                txt_clothViewTitle.text = "Pants";
                txt_clothViewTitle.text = txt_clothViewTitle.text.ToUpper();

                // This list reads charClothes.pants and tags its rows with cat "pants", separate
                // from the "legs" rows above.
                AddClothViewItem("None", -1, "pants");

                var goCharpeants = GameObject.Find("PresentationCharacter");
                if(goCharpeants != null)
                {
                    CharacterClothes charClothes = goCharpeants.GetComponent<CharacterClothes>();
                    if(charClothes != null)
                    {
                        for(var c = 0; c < charClothes.pants.Count; c++)
                        {
                            var cloth = charClothes.pants[c];
                
                            ClothViewItem clothItem = AddClothViewItem(cloth.name, cloth.varID, "pants");
                            clothItem.variat = cloth;
                
                            UpdateClothViewColors();
                        }
                    }
                }
                btn_wear.SetActive(true);
                btn_back.SetActive(true);
                return;
            }
        }
    }
}
