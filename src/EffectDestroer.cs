using System.Collections;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The "+N" change effect: shows the value and destroys itself after its lifetime. A new value
/// restarts the lifetime.
/// </summary>
public class EffectDestroer : MonoBehaviour
{
    [SerializeField]
    private Text valueText;
    [SerializeField]
    private float lifetime = 1f;

    public void SetValue(int value)
    {
        valueText.text = "+" + value;
        StopAllCoroutines();
        StartCoroutine(DestroyCoroutine());
    }

    private IEnumerator DestroyCoroutine()
    {
        yield return new WaitForSeconds(lifetime);
        Destroy(gameObject);
    }
}
