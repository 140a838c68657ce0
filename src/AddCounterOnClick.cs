/*
 * When OnClickBegin is called, adds numberToAdd (default 1) to the assigned ActionCounter.
 */
using UnityEngine;

public class AddCounterOnClick : MonoBehaviour {
    [SerializeField] private ActionCounter counter;
    [SerializeField] private int numberToAdd = 1;

    private void OnClickBegin () {
        counter.Add (numberToAdd);
    }
}
