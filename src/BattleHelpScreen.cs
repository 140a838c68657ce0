using UnityEngine;
using UnityEngine.UI;

public class BattleHelpScreen : ScreenBase {

	[SerializeField]
	private Text HeaderText;
	[SerializeField]
	private Text MatchNumberText;
	[SerializeField]
	private Text EnemyText;
	[SerializeField]
	private Text HelpText;
		
	[SerializeField]
	private Image Head;
	[SerializeField]
	private Sprite[] Heads;
	
	/// <summary>
	/// Fills the help texts in order; headIndex must lie within Heads or this throws.
	/// </summary>
	public void SetText(string str0,
	                    string str1,
	                    string str2,
	                    string str3,
	                    int headIndex) {
		HeaderText.text = str0;
		MatchNumberText.text = str1;
		EnemyText.text = str2;
		HelpText.text = str3;
		Head.sprite = Heads[headIndex];
	}

	
	public void OnClickButton() {
		AudioManager.Instance.Play(AudioManager.AudioType.Click, true);
		Destroy(gameObject);
	}
}
