/*
 * On DoAction, sets the linked counter to a configured value and sends DisplayDigitalValue so any
 * display on that object redraws, none being required.
 */
using UnityEngine;

namespace GameLogic
{
    public class ActionCounterReseter : MonoBehaviour
    {
        [SerializeField]
        ActionCounter counter;

        [SerializeField]
        int setCounterTo;

        void DoAction()
        {
            counter.Counter = setCounterTo;
            counter.SendMessage("DisplayDigitalValue", counter.Counter, SendMessageOptions.DontRequireReceiver);
        }
    }
}
