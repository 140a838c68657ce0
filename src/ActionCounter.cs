/*
 * Keeps an integer count, saves it through SaveLoadXML under saveKey when that key is set, and
 * uses SendMessage to report each change to sibling components on the same GameObject.
 */
using UnityEngine;

public class ActionCounter : MonoBehaviour {
    [SerializeField] private string saveKey;

    private int counter;

    public int Counter {
        get { return counter; }
        // Setting Counter saves the value but sends no display message, unlike Add and Reset.
        set {
            counter = value;
            Save ();
        }
    }

    private void Start () {
        if (!string.IsNullOrEmpty (saveKey)) {
            counter = SaveLoadXML.GetValue (saveKey, 0);
        }
        SendMessage ("DisplayDigitalValue", counter, SendMessageOptions.DontRequireReceiver);
    }
    public void Add (int numberToAdd = 1) {
        counter += numberToAdd;
        Save ();
        SendMessage ("DisplayDigitalValue", counter, SendMessageOptions.DontRequireReceiver);
    }
    public void Reset () {
        counter = 0;
        Save ();
        // Reset sends DisplayDigitalReset, which AnimatorFloatCounterDisplay handles with its
        // resetDelay instead of its delay.
        SendMessage ("DisplayDigitalReset", counter, SendMessageOptions.DontRequireReceiver);
    }

    private void Save () {
        if (!string.IsNullOrEmpty (saveKey)) {
            SaveLoadXML.SetValue (saveKey, counter);

        }
    }
}
