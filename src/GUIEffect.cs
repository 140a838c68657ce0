using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Flashes its text for a moment when status is set, then clears status.
/// </summary>
public class GUIEffect : MonoBehaviour
{
    public bool status;

    [SerializeField]
    private float duration = 1f;
    [SerializeField]
    private Color flashColor = Color.red;

    private Text text;
    private Color normalColor;
    private float elapsed;

    private void Awake()
    {
        text = GetComponent<Text>();
        normalColor = text.color;
    }

    private void Update()
    {
        if (!status)
            return;
        elapsed += Time.deltaTime;
        text.color = elapsed < duration ? flashColor : normalColor;
        if (elapsed >= duration)
        {
            status = false;
            elapsed = 0f;
        }
    }
}
