/*
 * Counts new items as the tools count over a baseline taken from the holder count at Start or
 * ResetCounter, lowering the baseline so the count is never negative.
 */
using UnityEngine;

public class IndicatorShowNewItems : IndicatorShowNewTools
{
    private int currentItemsCounter;
    
    private void Start()
    {
        ResetCounter();
    }

    public override int GetNewCount()
    {
        int toolsCount = Inventory.Instance.GetToolsCount();
        if(currentItemsCounter > toolsCount)
        {
            currentItemsCounter = toolsCount;
        }
        return toolsCount - currentItemsCounter;
    }

    public void ResetCounter()
    {
        currentItemsCounter = Inventory.Instance.GetHolderCount();
    }
}
