using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Effects of the game screen: the "+N" / "-N" that floats up from a stat when it changes.
/// </summary>
public class GUIController : MonoBehaviour
{
    public static GUIController Instance { get; private set; }

    [SerializeField]
    private GameObject changeEffect;
    [SerializeField]
    private float effectTime = 1f;

    private void Awake()
    {
        Instance = this;
    }

    public void CreateParameterChangeEffect(GameObject target, float value)
    {
        GameObject effect = Instantiate(changeEffect, target.transform, false);
        effect.GetComponent<Text>().text = (value > 0f ? "+" : "") + value;
        Destroy(effect, effectTime);
    }
}
