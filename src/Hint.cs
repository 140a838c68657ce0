using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The hint screen: a title and a text. With a callback it asks yes or no and answers through it;
/// without one a tap closes it.
/// </summary>
public class Hint : ScreenBase
{
    [SerializeField]
    private Text titleText;
    [SerializeField]
    private Text messageText;
    [SerializeField]
    private GameObject answerButtons;

    private System.Action<bool> answer;

    public void ShowDialog(string title, string text, System.Action<bool> callback)
    {
        titleText.text = title;
        messageText.text = text;
        answer = callback;
        destroyOnClick = callback == null;
        answerButtons.SetActive(callback != null);
    }

    public void OnClickYes()
    {
        Answer(true);
    }

    public void OnClickNo()
    {
        Answer(false);
    }

    private void Answer(bool confirm)
    {
        Destroy(gameObject);
        if (answer != null)
            answer(confirm);
    }
}
