/*
 * Detail popup for an inventory tool, showing its image, description and one stat bonus.
 * SetScreenView shows the first positive stat in this order: block, damage, health, mind,
 * charisma, inmate reputation, guard reputation, energy. Block and damage are only displayed. The
 * other stats also build a Parameter and show the select button unless a BattlePanel screen
 * exists; that button's OnApplayTool applies the Parameter and uses up the tool. OnDestroy hands
 * the current-screen slot to the last child of ScreenManager.
 */
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;
using ObjectsExtensionMethods;

public class ToolScreen : ScreenBase
{
    [SerializeField]
    private Image image;
    [SerializeField]
    private Text text;
    [SerializeField]
    protected Text damageText;
    [SerializeField]
    protected Image damageImage;
    [SerializeField]
    protected Button selectBttn;

    public static readonly string statsImagePath = "Icons/Stats/";
    protected DefaultTool tool;
    public static readonly Color32 red = new Color32(192, 0, 0, 255);
    public static readonly Color32 magenta = new Color32(82, 21, 135, 255);
    public static readonly Color32 green = new Color32(21, 66, 50, 255);
    public static readonly Color32 yellow = new Color32(73, 46, 0, 255);
    public static readonly Color32 blue = new Color32(21, 90, 120, 255);

    Parameter param;

    void Start()
    {
        // Placed under the inventory's parent; passing false keeps the local layout values instead
        // of the world position.
        transform.SetParent(Inventory.Instance.transform.parent,false);
    }

    public void SetScreenView(DefaultTool tool)
    {
        this.tool = tool;
        image.sprite = tool.invSprite;

        text.text = PlayerInfo.Instance.GetItemText(tool.Name);

        // Only one branch runs, so a tool with block 3 and health 5 shows just "+3" with the block
        // icon.
        if(tool.Item.block > 0)
        {
            SetDamage("block_icon", tool.Item.block.ToString(), Color.blue);
        }
        else if(tool.Item.damage > 0)
        {          
            SetDamage("body_icon", tool.Item.damage.ToString(), red);
        }
        else if(tool.Item.health > 0)
        {            
			SetDamage("health_icon", tool.Item.health.ToString(), red, true);
            // Kept for OnApplayTool, which applies it when the select button is pressed.
            param = new health("health", string.Empty, tool.Item.health);
        }
        else if(tool.Item.mind > 0)
        {
			SetDamage("mind_icon", tool.Item.mind.ToString(), magenta, true);
            param = new mind("mind", string.Empty, tool.Item.mind);
        }
        else if(tool.Item.charisma > 0)
        {
			SetDamage("charisma_icon", tool.Item.charisma.ToString(), green, true);
            param = new charisma("charisma", string.Empty, tool.Item.charisma);
        }
        else if(tool.Item.inmate_rep > 0)
        {
			SetDamage("inmaterep_icon", tool.Item.inmate_rep.ToString(), yellow, true);
            param = new inmate_rep("inmaterep_icon", string.Empty, tool.Item.inmate_rep);
        }
        else if(tool.Item.guard_rep > 0)
        {      
			SetDamage("guardrep_icon", tool.Item.guard_rep.ToString(), blue, true);
            param = new guard_rep("guard_rep", string.Empty, tool.Item.guard_rep);
        }
        else if(tool.Item.energy > 0)
        {
            SetDamage("energy_icon", tool.Item.energy.ToString(), blue, true);
            param = new energy("energy", string.Empty, tool.Item.energy);
        }

        if(tool.Name == "bailiff")
        {
            damageImage.transform.localPosition = new Vector3(-150, -60, 0);
        }
    }

    private void SetDamage(string iconName, string text, Color color, bool isBttnShow = false)
    {
        // The icon is loaded by path, for example "Icons/Stats/" + "mind_icon". The text gets a
        // plus sign, so mind 4 reads "+4" in magenta.
        damageImage.sprite = SpriteManager.Instatce.GetSprite(statsImagePath + iconName);
        damageText.text = "+" + text;
        damageText.color = color;
        damageImage.gameObject.SetActive(true);
        damageText.gameObject.SetActive(true);
        selectBttn.gameObject.SetActive(isBttnShow && !ScreenManager.HasScreen("BattlePanel"));
    }

    public override void OnDestroy()
    {
        if(ScreenManager.Instance != null && ScreenManager.Instance.current == gameObject)
        {
            // With no children under ScreenManager the slot becomes null; otherwise it passes to
            // the last child in the hierarchy.
            ScreenManager.Instance.current = ScreenManager.Instance.transform.childCount <= 0 ? null : ScreenManager.Instance.transform.GetChild(ScreenManager.Instance.transform.childCount - 1).gameObject;
        }

        // Listeners added to onDestroy by other code run after the slot has been reassigned.
        if(onDestroy != null)
            onDestroy();
    }

    /// <summary>
    /// Uses param, so it is reached only through the select button, which appears only for the stat
    /// branches. The stat is applied, then the tool removed (whose save carries both), before story
    /// checks and the panel refresh, so those see the new values.
    /// </summary>
    public virtual void OnApplayTool()
    {
        param.ChangeStat();
        Inventory.Instance.DestroyTool(tool.Name);

        // The image leaves this screen so that its 0.4 s shrink and move keep playing after
        // Destroy(gameObject); the delayed Destroy below removes it when the tween ends.
        image.transform.SetParent(transform.GetParentCanvas().transform, true);
        image.ScaleTo(new Vector2(0.1f, 0.1f), 0.4f);
        image.MoveTo(0, 400, 0.4f, false);

        AudioManager.Instance.Play(5, true);

        StoryManager.Instance.CheckStory();
        PanelManager.Instance.RefreshCurrentPanel();
        Inventory.Instance.GetComponent<PanelElementMover>().ChangeShow();
        Destroy(gameObject);
        Destroy(image.gameObject, 0.4f);
    }
}
