using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// One recipe slot of the crafting panel: the tool it makes and a row per ingredient.
/// </summary>
public class RecipeController : MonoBehaviour
{
    [SerializeField]
    private Text nameText;
    [SerializeField]
    private IngridientController[] ingridientControllers;

    public void Clear()
    {
        nameText.text = string.Empty;
        foreach (IngridientController ingridient in ingridientControllers)
            ingridient.Clear();
        gameObject.SetActive(false);
    }

    public void DrawRecipe(Recipe recipe)
    {
        gameObject.SetActive(true);
        nameText.text = PlayerInfo.Instance.GetItemText(recipe.name);
        for (int i = 0; i < ingridientControllers.Length; i++)
        {
            if (i < recipe.ingridients.Count)
                ingridientControllers[i].DrawIngridient(recipe.ingridients[i]);
            else
                ingridientControllers[i].Clear();
        }
    }
}
