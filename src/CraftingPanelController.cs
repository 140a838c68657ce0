/*
 * Shows the recipes the player qualifies for, in pages of recipeControllers.Length slots, and
 * counts craftable recipes that are new. Recipes are filtered by mind and character and drawn one
 * page at a time. Each drawn recipe gets a CRAFT_SHOW_ key in SaveLoadXML, and GetNewCraftingCount
 * treats that key as already seen.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class CraftingPanelController : MonoBehaviour {
    [SerializeField] private RecipeController[] recipeControllers;
    [SerializeField] private List<Recipe> recipeList = new List<Recipe> ();
    [SerializeField] GameObject ArrowButtonF;
    [SerializeField] GameObject ArrowButtonB;
    int current_page;

    void Start () {
        // The panel starts hidden, and OpenCraftingWindow fills it.
        gameObject.SetActive (false);
    }
    public void OpenCraftingWindow () {
        if (current_page == 0) {
            ArrowButtonB.SetActive (false);
        } else {
            ArrowButtonB.SetActive (true);
        }
        // A negative characterReq means the recipe is open to any character; the mind must reach mindReq.
        var recipeFilterResult = new List<Recipe> (recipeList.FindAll (x => PlayerInfo.Instance.mind >= x.mindReq && (x.characterReq < 0 || x.characterReq == GameData.current.currentCharacterID)));
        // For example, 7 matching recipes and 3 slots give ceil(7/3) − 1 = 2; with no matches the
        // result is −1, and the clamp below keeps the page at 0.
        var lastPageNumber = Mathf.CeilToInt ((float) recipeFilterResult.Count / recipeControllers.Length) - 1;
        if (current_page >= lastPageNumber) {
            current_page = Mathf.Max (lastPageNumber, 0);
            ArrowButtonF.SetActive (false);
        } else {
            ArrowButtonF.SetActive (true);
        }
        // Every slot is cleared first, so slots past the last recipe on a partial page stay empty.
        foreach (var controller in recipeControllers) {
            controller.Clear ();
        }
        int index = 0;
        for (int i = current_page * recipeControllers.Length; i < recipeFilterResult.Count; i++) {
            recipeControllers[index++].DrawRecipe (recipeFilterResult[i]);
            // Marks the recipe as seen, so it is no longer counted as new.
            SaveLoadXML.SetValue (GetCraftShowName (recipeFilterResult[i]), true);
            if (index == recipeControllers.Length) {
                break;
            }
        }

    }

    public void onArrowButton (int value) {
        AudioManager.Instance.Play (0, true, 0f);
        // Only the lower bound is clamped here; OpenCraftingWindow moves a page past the end back
        // to the last page.
        current_page += value;
        if (current_page < 0) {
            current_page = 0;
        }
        OpenCraftingWindow ();
    }

    public string GetCraftShowName (Recipe recipe) {
        return "CRAFT_SHOW_" + recipe.name.ToUpper ();
    }

    /// <summary>
    /// Counts recipes that pass the same filter, have every ingredient in the inventory and have no
    /// seen key. A recipe that fails either test loses its key, so it counts as new again once it
    /// becomes craftable.
    /// </summary>
    public int GetNewCraftingCount () {
        int count = 0;
        foreach (var recipe in recipeList) {
            string compareKey = GetCraftShowName (recipe);
            if (PlayerInfo.Instance.mind >= recipe.mindReq && (recipe.characterReq < 0 || recipe.characterReq == GameData.current.currentCharacterID)) {
                bool isAvailable = true;
                foreach (string ingridient in recipe.ingridients) {
                    if (!Inventory.Instance.HasTool (ingridient)) {
                        isAvailable = false;
                        break;
                    }
                }
                if (isAvailable) {
                    if (!SaveLoadXML.HasKey (GetCraftShowName (recipe)))
                        count++;
                } else

                if (SaveLoadXML.HasKey (compareKey))
                    SaveLoadXML.RemoveKey (compareKey);
            } else if (SaveLoadXML.HasKey (compareKey))
                SaveLoadXML.RemoveKey (compareKey);
        }
        return count;
    }
}
