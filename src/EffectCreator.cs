/*
 * Shows a value-change effect under this object for positive values only, reusing an existing
 * EffectDestroer child instead of instantiating another from the prefab.
 */
using ObjectsExtensionMethods;
using UnityEngine;

public class EffectCreator : MonoBehaviour
{
    [SerializeField]
    private GameObject effect;

    public void CreateChangeEffect(int value)
    {
        if (value > 0)
        {
            var script = transform.GetFirstComponentInChildren<EffectDestroer>() ?? Instantiate(effect).GetComponent<EffectDestroer>();

            script.transform.SetParent(transform, false);
            script.SetValue(value);
        }
    }
}
