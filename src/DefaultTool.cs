/*
 * Sets a tool's inventory image and sends clicks on it either to a tool detail screen or to the
 * current battle's tool selection. SetInvView builds a sprite path by putting the tool's Name into
 * invSpriteFormatString, falls back to a shared placeholder sprite, and assigns the result to the
 * Image on the same object.
 */
using UnityEngine;
using UnityEngine.EventSystems;

/// <summary>
/// Default dynamic tool class.
/// </summary>
public class DefaultTool : Tool, IPointerClickHandler
{

    #region -- Serialized Fields --
    // OpenUI
    [SerializeField]
    private GameObject toolScreen;

    // Sprites
    [SerializeField]
    private string invSpriteFormatString = "Tools/{0}/inv";

    #endregion

    #region -- My Fields --    
    public Sprite invSprite {get; set;}    
    #endregion

    #region -- Methods --

    // sets graph data for tool
    protected override void SetInvView()
    {        
        // The sprite is loaded only when none is set, so a sprite assigned earlier is kept.
        if(invSprite == null)            
        {
            invSprite = SpriteManager.Instatce.GetSprite(string.Format(invSpriteFormatString, Name));
        }

        if (invSprite == null)
        {
            Debug.LogWarningFormat("Can not load inv.png for tool {0}. Creating temporary sprite.", Name);
            invSprite = SpriteManager.Instatce.GetSprite("Tools/no_tool/inv");
        }

        GetComponent<UnityEngine.UI.Image>().sprite = invSprite;
    }
    
    /// <summary>
    /// Raises the pointer click event.
    /// </summary>
    /// <param name="eventData">Event data.</param>
    public void OnPointerClick(PointerEventData eventData)
    {
        Battle battle = (ScreenManager.Instance.current != null) ? ScreenManager.Instance.current.GetComponent<Battle> () : null;

        // The battle is offered the tool only when it has a positive damage, block or health
        // value; with no battle, or with all three at or below zero, the tool screen opens
        // instead.
        if (battle == null || (Item.damage <= 0 && Item.block <= 0	&& Item.health <= 0))
        {
            var screen = ScreenManager.Instance.CreateScreen ("ToolScreen", false);
            ToolScreen view = screen.GetComponent<ToolScreen> ();
            view.SetScreenView(this);
        }
        else
        {
            battle.CreateBattleSelectToolScreen(this);
        }
    }

    #endregion
}
