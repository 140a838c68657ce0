/*
 * Every two seconds while enabled, shows the badge with its count or hides it at zero. The count
 * comes from a virtual method that subclasses override; here it is the crafting panel's new
 * crafting count.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections;

public class IndicatorShowNewTools : MonoBehaviour
{
    [SerializeField]
    GameObject CraftingIndicator;
    [SerializeField]
    Text CraftingNumber;
    
    private IEnumerator CraftIndicatorCoroutine()
    {  
        while (true)
        {
            yield return new WaitForSeconds(2);
            int count = GetNewCount();
            if (count == 0)
            {
                CraftingIndicator.SetActive(false);
            }
            else
            {
                CraftingIndicator.SetActive(true);
                CraftingNumber.text = count.ToString();
            }
        }
    }

    public virtual int GetNewCount()
    {
        return PanelManager.Instance.CraftingPanel.GetNewCraftingCount();
    }

    void OnEnable()
    {
        StartCoroutine(CraftIndicatorCoroutine());
    }

    void OnDisable()
    {
        // Stops the polling loop so a re-enable starts exactly one.
        StopAllCoroutines();
    }
}
