using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Something the player can do. Performed, it checks its requirements, takes its time, and leads to
/// a random event or to one of its outcomes (child objects), picked by chance. An action with a type
/// is handled by its components (action_&lt;type&gt;); one with no outcome closes the event panel.
/// </summary>
public class Action : MonoBehaviour
{
    public enum ActionColor
    {
        Default,
        Accept,
        Refuse
    }

    public string text_id;
    public List<statReq> requireStat = new List<statReq>();
    public ActionColor color;
    public string type;
    /// <summary>
    /// Minutes the action takes.
    /// </summary>
    [SerializeField]
    private float time;

    /// <summary>
    /// True when every RequireStatAction on the action passes: the action is offered.
    /// </summary>
    public bool VerifyActionRequirements()
    {
        foreach (RequireStatAction requirement in GetComponents<RequireStatAction>())
        {
            if (!requirement.Verify())
                return false;
        }
        return true;
    }

    /// <summary>
    /// True when the player has what the action costs (requirements named with a "+" are gains).
    /// </summary>
    private bool CanPay()
    {
        foreach (statReq req in requireStat)
        {
            if (!req.name.EndsWith("+") && !PlayerInfo.Instance.CheckStat(req.name, req.value))
                return false;
        }
        return true;
    }

    public void Perform_Action()
    {
        if (!VerifyActionRequirements())
            return;
        foreach (LimitAction limit in GetComponents<LimitAction>())
        {
            if (limit.IsLimited())
                return;
        }
        if (!CanPay())
        {
            Debug.Log("Action " + name + ": not enough to pay for it");
            return;
        }

        SendMessage("OnClickBegin", SendMessageOptions.DontRequireReceiver);
        if (!string.IsNullOrEmpty(type))
        {
            SendMessage("action_" + type);
            return;
        }
        if (CompareTag("StoryAction"))
            StoryManager.Instance.FinishStory(this);
        if (time > 0f)
            WorldTime.Instance.AddTime(time);

        RandomEventController random = GetComponent<RandomEventController>();
        GeneralEvent randomEvent = random != null ? random.GetRandomEvent() : null;
        if (randomEvent != null)
        {
            randomEvent.Launch();
            return;
        }

        Outcome outcome = ChooseOutcome();
        if (outcome == null)
        {
            PanelManager.Instance.CallEventPanel(false);
            return;
        }
        outcome.Happen();
    }

    /// <summary>
    /// One of the outcomes with a chance above 0, each as likely as its chance; null when none.
    /// </summary>
    private Outcome ChooseOutcome()
    {
        List<Outcome> outcomes = new List<Outcome>();
        List<float> chances = new List<float>();
        float total = 0f;
        foreach (Outcome outcome in GetComponentsInChildren<Outcome>(true))
        {
            float chance = outcome.GetChance();
            if (chance <= 0f)
                continue;
            outcomes.Add(outcome);
            chances.Add(chance);
            total += chance;
        }
        float roll = Random.Range(0f, total);
        for (int i = 0; i < outcomes.Count; i++)
        {
            roll -= chances[i];
            if (roll <= 0f)
                return outcomes[i];
        }
        return outcomes.Count > 0 ? outcomes[outcomes.Count - 1] : null;
    }
}
