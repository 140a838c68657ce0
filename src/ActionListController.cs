using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The actions offered by a time slot or an event.
/// </summary>
public class ActionListController : MonoBehaviour
{
    public List<Action> actions = new List<Action>();

    public List<Action> GetAvailableActions()
    {
        return actions.FindAll(x => x.VerifyActionRequirements());
    }
}
