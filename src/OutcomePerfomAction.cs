/*
 * Outcome hook that performs the Action assigned in the inspector.
 */
using UnityEngine;

public class OutcomePerfomAction : MonoBehaviour
{
    [SerializeField]
    private Action action;

    public void DoAction()
    {
        this.action.Perform_Action();
    }
}
