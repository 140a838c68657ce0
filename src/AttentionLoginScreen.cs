/*
 * Modal asking the player to log in with Facebook. OK runs an internet check and, on success,
 * closes the modal and starts a tagged login, or on failure falls back to the cancel path. Cancel,
 * also hooked to the screen's onClick in Start, grants a one-time Facebook quest when a
 * PanelManager exists, animating the window away.
 */
using ObjectsExtensionMethods;
using UnityEngine;

public class AttentionLoginScreen : ScreenBase
{

	[SerializeField]
	private Transform window;
	
	private bool isBlock;
	
	Animator animator;
	
	/// <summary>
	/// Saved key marking that the quest was granted, so the quest path runs once per save.
	/// </summary>
	const string FB_QUEST = "FB_QUEST";

	//------------------------------------------------------------------------------
	void Start() {
		animator = GetComponent<Animator>();
		
        onClick += OnClickCancel;
	}
	
	//------------------------------------------------------------------------------
	public void OnClickOk()  {
		// isBlock is never cleared, so only the first OK press acts.
		if(isBlock)
			return;
		
		AudioManager.Instance.Play(AudioManager.AudioType.Tap, true);
		isBlock = true;

        InternetConnection.CheckInternetConnected(() => {

            // Close the confirmation modal
            Destroy(gameObject);

            // Login to FB
            SocialHolder.Instance.SocialLogin(BRILATIA.Social.Provider.fromString("facebook"), "AttentionLoginScreen");

        },
        () => {
            OnClickCancel();
        },
        true);
		
		
	}
	
	//------------------------------------------------------------------------------
	void OnClickCancel() {
        // Without a PanelManager, or once the key exists, the modal just closes.
        if (PanelManager.Instance != null && !SaveLoadXML.HasKey(FB_QUEST))
        {
            SaveLoadXML.SetValue(FB_QUEST, true);
            QuestManager.Instance.GenerateFBQuest();
            QuestManager.Instance.CreateQuest();

            float time = 0.4f;
            animator.SetBool("OnFinish", true);
            window.ScaleTo(new Vector2(0.1f, 0.1f), time);
            window.MoveTo(50, -560, time);
            Destroy(gameObject, time);
        }
        else
        {
            Destroy(gameObject);
        }
	}
}
