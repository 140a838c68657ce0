/*
 * A clickable UI row that shows one Action: its localized text, its colour, and icons for energy,
 * cash and health costs or gains. Clicking the row performs the action. Clear hides the row and
 * empties every text and icon. Draw then fills them from action.requireStat, and the energy text
 * is appended to, so it builds on whatever Clear left behind. DrawSpecialAction is a lighter path
 * that sets only the text, the colour and, for merchants, a cart icon.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public class BaseActionController : MonoBehaviour, IPointerClickHandler, IPointerUpHandler, IPointerDownHandler
{
    /// <summary>
    /// Set by Draw or DrawSpecialAction; the click handler performs it.
    /// </summary>
    public Action action;

    [SerializeField]
    protected Text ActionText;

    [SerializeField]
    private Text CashIconText;

    [SerializeField]
    private GameObject CashIcon;

    [SerializeField]
    private GameObject CashSoftIcon;

    [SerializeField]
    private Text EnergyIconText;

    [SerializeField]
    private GameObject EnergyIcon;

    [SerializeField]
    public Text HealthIconText;

    [SerializeField]
    public GameObject HealthIcon;

    public virtual void Clear()
    {
        base.gameObject.SetActive(false);
        this.ActionText.text = string.Empty;
        this.CashIconText.text = string.Empty;
        this.CashIconText.gameObject.SetActive(false);
        this.CashIcon.SetActive(false);
        this.CashSoftIcon.SetActive(false);
        this.EnergyIconText.text = string.Empty;
        this.EnergyIconText.gameObject.SetActive(false);
        this.EnergyIcon.SetActive(false);
        // These two references are null-checked here, unlike in DrawHealth.
        if (this.HealthIconText != null)
        {
            this.HealthIconText.text = string.Empty;
        }
        if (this.HealthIcon != null)
        {
            this.HealthIcon.SetActive(false);
        }
    }

    public virtual void DrawHealth(float value = 0f)
    {
        // The amount is added only when positive: 3 gives " +3", while 0 gives just " +".
        this.HealthIconText.text = " +";
        if (value > 0f)
        {
            this.HealthIconText.text += value;
        }
        this.HealthIconText.gameObject.SetActive(true);
        this.HealthIcon.SetActive(true);
    }

    public virtual void DrawStory()
    {
    }

    public virtual void Draw(GeneralEvent generalEvent)
    {
    }

    public virtual void Draw(Action action)
    {
        // Lets components on the action's object react to being drawn; no receiver is required.
        action.SendMessage("Draw", action, SendMessageOptions.DontRequireReceiver);
        base.gameObject.SetActive(true);
        this.ActionText.text = " " + Localization.Instance.GetLocale(action.text_id);
        bool hasStatIcon = false;
        if (action.requireStat.Count > 0)
        {
            float energyCost = 0f;
            float cashCost = 0f;
            foreach (statReq req in action.requireStat)
            {
                if (req.name == "energy")
                {
                    hasStatIcon = true;
                    energyCost = req.value;
                    this.EnergyIconText.gameObject.SetActive(true);
                    this.EnergyIcon.SetActive(true);
                    // A zero energy cost shows a bare " +". Non-zero costs are written after the
                    // loop.
                    if (energyCost == 0f)
                    {
                        this.EnergyIconText.text = this.EnergyIconText.text + " +";
                    }
                }
                else if (req.name == "energy+")
                {
                    hasStatIcon = true;
                    this.EnergyIconText.gameObject.SetActive(true);
                    this.EnergyIcon.SetActive(true);
                    // Appends to any existing energy text. With energy+ 1 and an energy cost of 2,
                    // the text becomes " +1 -2", because the cost is added after the loop.
                    this.EnergyIconText.text = this.EnergyIconText.text + " +" + req.value;
                }
                else if (req.name == "cash")
                {
                    hasStatIcon = true;
                    cashCost = req.value;
                    this.CashIconText.gameObject.SetActive(true);
                    this.CashIcon.SetActive(true);
                }
                else if (req.name == "cash_soft")
                {
                    hasStatIcon = true;
                    // Soft cash shares the cash text but shows its own icon. If both cash entries
                    // appear, the later value becomes the cost.
                    cashCost = req.value;
                    this.CashIconText.gameObject.SetActive(true);
                    this.CashSoftIcon.SetActive(true);
                }
                else if (req.name == "cash+")
                {
                    hasStatIcon = true;
                    // cash+ overwrites the cash text, but any non-zero cash cost replaces it again
                    // after the loop.
                    this.CashIconText.text = " +";
                    if (req.value > 0)
                    {
                        this.CashIconText.text += req.value;
                    }
                    this.CashIconText.gameObject.SetActive(true);
                    this.CashIcon.SetActive(true);
                }
                else if (req.name == "health+")
                {
                    hasStatIcon = true;
                    this.DrawHealth(req.value);
                }
            }
            if (cashCost != 0f)
            {
                // The cost is shown negated: 15 becomes " -15".
                this.CashIconText.text = " -" + cashCost;
            }
            if (energyCost != 0f)
            {
                this.EnergyIconText.text = this.EnergyIconText.text + " -" + energyCost;
            }
        }
        if (!hasStatIcon)
        {
            this.ActionText.text = " " + Localization.Instance.GetLocale(action.text_id);
        }
        switch (action.color)
        {
            case Action.ActionColor.Default:
                this.ActionText.color = new Color32(50, 50, 50, 255);
                break;
            case Action.ActionColor.Accept:
                this.ActionText.color = new Color32(20, 120, 50, 255);
                break;
            case Action.ActionColor.Refuse:
                this.ActionText.color = new Color32(120, 20, 20, 255);
                break;
        }
        this.action = action;
    }

    public void DrawSpecialAction(Action special_action, Color32 color)
    {
        base.gameObject.SetActive(true);
        this.ActionText.text = " " + Localization.Instance.GetLocale(special_action.text_id);
        this.ActionText.color = color;
        this.action = special_action;
        // Story actions call the DrawStory hook, which is empty in this class.
        if (special_action.tag == "StoryAction")
        {
            this.DrawStory();
        }
        if (special_action.type == "merchant")
        {
            // Reuses the health icon slot to show a green cart sprite, so HealthIcon must be
            // assigned for merchant actions.
            Image cartIcon = this.HealthIcon.GetComponent<Image>();
            cartIcon.sprite = SpriteManager.Instatce.GetSprite("Icons/Stats/cart_icon");
            this.HealthIcon.SetActive(true);
            cartIcon.color = new Color32(0, 140, 0, 255);
        }
    }

    public virtual void OnPointerClick(PointerEventData eventData)
    {
        Debug.Log("OnPress " + Localization.Instance.GetLocale(this.action.text_id) + "  " + this.action.type);
        AudioManager.Instance.Play(0, true, 0f);
        // Performs the action only at normal time speed, or while paused when the action's parent
        // is not named "Actions". Otherwise the click just plays the sound.
        if (WorldTime.Instance.TimeSpeed == 1f || (WorldTime.Instance.pause && this.action.transform.parent.name != "Actions"))
        {
            this.action.Perform_Action();
        }
    }

    public void OnPointerDown(PointerEventData eventData)
    {
        if (WorldTime.Instance.TimeSpeed == 1f)
        {
            // OnPointerUp always resets the text to dark grey, which replaces Accept or Refuse
            // colours too.
            this.ActionText.color = new Color32(0xff, 0xaf, 0, 0xff);
        }
    }

    public void OnPointerUp(PointerEventData eventData)
    {
        this.ActionText.color = new Color32(50, 50, 50, 0xff);
    }
}
