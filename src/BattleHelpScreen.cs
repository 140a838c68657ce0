/*
 * Battle help popup: SetText fills the header, match number, enemy and help texts and picks a head
 * portrait; the button plays a click and closes it.
 */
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
	
	public void SetText(string header,
	                    string matchNumber,
	                    string enemy,
	                    string help,
	                    int headIndex) {
		HeaderText.text = header;
		MatchNumberText.text = matchNumber;
		EnemyText.text = enemy;
		HelpText.text = help;
		// headIndex must be a valid index into the inspector-set Heads array.
		Head.sprite = Heads[headIndex];
	}

	
	public void OnClickButton() {
		AudioManager.Instance.Play(AudioManager.AudioType.Click, true);
		Destroy(gameObject);
	}
}
