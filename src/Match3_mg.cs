/*
 * Runs a match-three mini-game whose move counter is tied to the player's energy, and sells extra
 * moves and grenades for cash. Start wires the camera into the controls, subscribes to the static
 * game-result events, builds the field and syncs moves with energy; OnDisable removes those
 * subscriptions. HideChips and ShowChips pause or resume play and swap the camera's culling mask.
 * The merchant panels call them around the purchase screen, so play stays paused while that screen
 * is open.
 */
using UnityEngine;
using MatchTreeEngine;

public class Match3_mg : MgBase {

	[SerializeField]
	private GameObject Game;
	[SerializeField]
	private GameObject polsonStart;
	[SerializeField]
	private GameObject polsonFinish;
	[SerializeField]
	private GameObject merchantEnergyPanel;
	[SerializeField]
	private GameObject merchantWhizzbangPanel;
	[SerializeField]
	private FillAmountCounterDisplay energyIndicator;
	[SerializeField]
	private ControlAssistant controlAssistant;
	[SerializeField]
	private LayerMask chipMask;
	Camera camera;
	LayerMask originalMask;
	[SerializeField]
	private BombButtonController bombButtonController;

	[SerializeField]
	private float energyStep = 70f;
	[SerializeField]
	private float costGrenade = 300f;
	const string grenade_key = "MG_MATCH_3_GRENADE_PURCHASED";
	[SerializeField]
	private Sprite crabSprite;

	void Start () {
		camera = FindObjectOfType<Camera>();
		controlAssistant.controlCamera = camera;
		// Kept so ShowChips can restore the full view after HideChips swaps in chipMask.
		originalMask = camera.cullingMask;
		bombButtonController.uiCamera = camera;
		SubscribeOnEvents ();
		LoadGameField();
		SessionAssistant.main.movesCount.onChange += OnChangeCounter;
		// Moves start at the player's energy truncated to int; after that OnChangeCounter copies
		// every change in moves back into energy.
		SessionAssistant.main.movesCount.Value = (int)PlayerInfo.Instance.energy;
		energyIndicator.DisplayDigitalValue(SessionAssistant.main.movesCount.Value,false);
		// Before victory the bombs are locked and IsComplite is set, which makes CreateExitDialog
		// destroy the game without asking.
		controlAssistant.GetComponent<SessionAssistant>().OnPreVictoryProcess += ()=>
			{
				bombButtonController.SetLocked(true);
				IsComplite = true;
				if(polsonFinish != null)
				{
					polsonFinish.SetActive(true);
				}
				AudioManager.Play("ChestOpen",true);
				GetComponent<HelpMGController>().BlockHelpBttn();
			};
	}
		
	void OnStartGame()
	{
		if (crabSprite != null) {
			SessionAssistant.main.Crab.GetComponentInChildren<SpriteRenderer> ().sprite = crabSprite;
		}
	}
	private void OnChangeCounter(int moves)
	{
		PlayerInfo.Instance.energy = moves;
		energyIndicator.DisplayDigitalValue(moves,false);
	}
	private void OnVictoryGame()
	{
		IsComplite = true;
		OnGameOver ();
	}
	private void OnFinishMoves()
	{
		OpenMerchantEnergyPanel ();
	}
	public void OnGameOver() 
	{
		
		AudioManager.Instance.Play (8, true);
		// The object is destroyed after one second, and OnDisable then runs and unsubscribes.
		Destroy(gameObject,1f);
	}
	protected void LoadGameField()
	{
		FieldAssistant.main.CreateField(false);
		SessionAssistant.main.StartSession(LevelProfile.main.targets, LevelProfile.main.limitation);
	}

	#region Managing EventHandlers

	protected void SubscribeOnEvents()
	{
		ResultGameController.onFinishMoves += OnFinishMoves;
		ResultGameController.onGameOver += OnGameOver;
		ResultGameController.onStartGame += OnStartGame;
		ResultGameController.onVictoryGame += OnVictoryGame;
		PanelManager.Instance.CashPanel.Plus.SetActive(false);
		PanelManager.Instance.CashSoftPanel.gameObject.SetActive(false);
		PanelManager.Instance.ActionPanel.displayTime.transform.parent.gameObject.SetActive(false);

	}

	/// <summary>
	/// The result events are static and would keep calling this instance after it is destroyed, so
	/// they are removed here; the panel elements hidden in SubscribeOnEvents are restored only when
	/// PanelManager.Instance is not null.
	/// </summary>
	protected void UnsubscribeEvents()
	{
		SessionAssistant.main.movesCount.onChange -= OnChangeCounter;
		ResultGameController.onFinishMoves -= OnFinishMoves;
		ResultGameController.onGameOver -= OnGameOver;
		ResultGameController.onStartGame -= OnStartGame;
		ResultGameController.onVictoryGame -= OnVictoryGame;
		if (PanelManager.Instance != null) {
			PanelManager.Instance.CashPanel.Plus.SetActive (true);
			PanelManager.Instance.CashSoftPanel.gameObject.SetActive (true);
			PanelManager.Instance.ActionPanel.displayTime.transform.parent.gameObject.SetActive (true);
		}
	}

	#endregion

	public void HideChips()
	{
		controlAssistant.Pause ();
		camera.cullingMask = chipMask;
	}
	public void ShowChips()
	{
		controlAssistant.Resume ();
		camera.cullingMask = originalMask;
	}
	private void HidePlus()
	{
		PanelManager.Instance.CashPanel.Plus.SetActive (false);
	}
	public void OpenMerchantEnergyPanel()
	{
		merchantEnergyPanel.SetActive (true);
		controlAssistant.Pause ();
	}
	public void PurchaseMerchantEnergyPanel()
	{
		controlAssistant.Resume ();
		merchantEnergyPanel.SetActive (false);

		// Extra moves cost 100 cash for 5 energy, so with 120 cash and 0 energy the player ends
		// with 20 cash and 5 moves. Without enough cash the purchase screen opens with the board
		// hidden. When that screen is destroyed the board returns and this panel reopens for
		// another try.
		if (GameData.current.cash >= 100)
		{
			HidePlus ();
			PanelManager.Instance.CashPanel.AddCash (-100,false);
			PlayerInfo.Instance.energy += 5;
			SessionAssistant.main.movesCount.Value = (int)PlayerInfo.Instance.energy;
			energyIndicator.DisplayDigitalValue(SessionAssistant.main.movesCount.Value,false);
		} else {
			ScreenBase screen = ScreenManager.Instance.CreateScreen ("PurchasePanel").GetComponent<ScreenBase> ();
			screen.onDestroy += () => {
				ShowChips ();
				OpenMerchantEnergyPanel();
			};
			HideChips ();
		}
	}

	public void SkipMerchantEnergyPanel()
	{
		merchantEnergyPanel.SetActive (false);
		OnGameOver ();
	}
	public void OpenMerchantWhizzbangPanel()
	{
		// The offer appears only when no bombs are left.
		if (bombButtonController.bombCounter.Value < 1) {
			merchantWhizzbangPanel.SetActive (true);
			controlAssistant.Pause ();
		}
	}
	public void HideMerchantWhizzbangPanel()
	{
		merchantWhizzbangPanel.SetActive (false);
		controlAssistant.Resume ();
		HidePlus ();
	}
	public void PurchaseMerchantWhizzbangPanel()
	{
		HideMerchantWhizzbangPanel ();
		AudioManager.Instance.Play (0, true);
		if (GameData.current.cash >= costGrenade)
		{
			// The counter is set to 3 rather than increased, and the game is saved right after the
			// cash is taken.
			bombButtonController.bombCounter.Value = 3;
			PanelManager.Instance.CashPanel.AddCash (-costGrenade,false);
			SaveLoadXML.FullSave (false);
			AudioManager.Instance.Play (5, true);
		} else {
			ScreenBase screen = ScreenManager.Instance.CreateScreen ("PurchasePanel").GetComponent<ScreenBase> ();
			screen.onDestroy += () => {
				ShowChips ();
				OpenMerchantWhizzbangPanel();
			};
			HideChips ();
		}
	}

	public override void CreateExitDialog()
	{
		AudioManager.Instance.Play (1, true);
		// An unfinished game asks for confirmation with the board hidden, and the board is shown
		// again whether or not the player confirms.
		if (!IsComplite) {
			ScreenManager.Instance.CreateScreen ("HintPanel");
			HideChips ();
			ScreenManager.Instance.current.GetComponent<Hint> ().ShowDialog (Localization.Instance.GetLocale ("MG_MATCH3_EXIT"), Localization.Instance.GetLocale (76), (confirm) => {
				ShowChips ();
				if (confirm) {
					Destroy (gameObject);
				}
			});
		} else {
			Destroy (gameObject);
		}

	}
	void OnDisable()
	{
		UnsubscribeEvents ();
	}
}
