/*
 * Rolls a parcel reward of cigarettes, matches and one tool when the screen starts, and shows
 * them. The grant itself is put in a handler on onDestroy, which also resets the parcel button.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

public class GetParcelScreen : ScreenBase
{
    [SerializeField]
    private Text buttonText;
    [SerializeField]
    private Text cigsText;
    [SerializeField]
    private Text matchesText;
    [SerializeField]
    private GameObject parcelImage;
    [SerializeField]
    private GameObject rewardImage;
    [SerializeField]
    private Image ToolImage;
    [SerializeField]
    private Animator parcelAnimator;

    private bool isfirstClick = true;

    string[] tools =
    {
        "soap", "plastic_fork", "magazine", "duct_tape", "wire", 
        "energy_drink", "coffee", "vitamins", "glue", "bandage",
        "sand", "cushion", "foil", "pipe", "metal_ball"
    };

    void Start()
    {
        buttonText.text = Localization.Instance.GetLocale("DAILY_BONUS4");

        // random coins, matchs, tool
        float cigs = UnityEngine.Random.Range(1, 3);
        // The int overload of Random.Range excludes its max, so matches is 1, 2 or 3 and cigs
        // above is 1 or 2.
        float matches = UnityEngine.Random.Range(1, 4);
        // The same name drives the sprite path, e.g. "wire" gives "Tools/wire/inv", and the
        // EquipItem call.
        var toolName = tools[UnityEngine.Random.Range(0, tools.Length)];

        ToolImage.sprite = SpriteManager.Instatce.GetSprite("Tools/" + toolName + "/inv");

        cigsText.text = cigs.ToString();
        matchesText.text = matches.ToString();

        // The closure keeps the rolled values, so what is granted matches what was shown.
        onDestroy += () =>
        {
            PanelManager.Instance.ParcelButton.Save(DateTime.Now.AddMinutes(60));
            PanelManager.Instance.ParcelButton.Show();
            PanelManager.Instance.ParcelButton.ShowActionAnmation(false);

            PlayerInfo.Instance.EquipItem(toolName, true, false, false, false);


            PanelManager.Instance.CashPanel.AddCash(cigs, true);
            PanelManager.Instance.CashSoftPanel.AddCash(matches, true);
        };
    }

    public void OnButtonClick()
    {
        // The first click only opens the parcel; the second click closes the screen.
        if (isfirstClick)
        {
            isfirstClick = false;

            buttonText.text = Localization.Instance.GetLocale("DAILY_BONUS5");

            parcelAnimator.Play("open_action");
            AudioManager.Play("parcel_open_anim", true);
        }
        else
        {
            Destroy(gameObject);
        }
    }
}
