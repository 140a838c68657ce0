/*
 * Handles a "bullet" reward in a daily bonus folder: it shows an editor-set sprite, and collecting
 * it adds four bullets to the inventory after the base steps.
 */
using UnityEngine;

public class DailyBonusFolderBulletController : DailyBonusFolderController {

    [SerializeField]
    private Sprite bullets;

    public override void SetTool(string toolName)
    {
        if (toolName == "bullet")
        {
            ToolName = toolName;
            toolImage.sprite = bullets;
        }
        else
        {
            base.SetTool(toolName);
        }
    }

    public override void GetTool()
    {
        base.GetTool();
        if(ToolName == "bullet")
        {
            Inventory.Instance.AddTool(ToolName, 4);
        }
    }
}
