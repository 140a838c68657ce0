using UnityEngine;

/// <summary>
/// The base of the mini-game screens. Their exit button calls CreateExitDialog: a game not yet
/// complete asks first, a complete one closes at once.
/// </summary>
public class MgBase : ScreenBase
{
    public bool IsComplite { get; set; }

    public virtual void CreateExitDialog()
    {
        AudioManager.Instance.Play((int)EAudio.CLICK, true);
        if (IsComplite)
        {
            Destroy(gameObject);
            return;
        }
        ScreenManager.Instance.CreateScreen("HintPanel");
        ScreenManager.Instance.current.GetComponent<Hint>().ShowDialog(Localization.Instance.GetLocale("MG_EXIT"), Localization.Instance.GetLocale(76), confirm =>
        {
            if (confirm)
                Destroy(gameObject);
        });
    }
}
