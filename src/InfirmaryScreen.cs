/*
 * Shows the player's health, rounded up to a whole number, when the screen starts.
 */
using UnityEngine;
using UnityEngine.UI;

public class InfirmaryScreen : ScreenBase
{
    [SerializeField] private Text NumberText;
    
    private void Start()
    {
        NumberText.text = Mathf.CeilToInt(PlayerInfo.Instance.health).ToString();
    }
}
