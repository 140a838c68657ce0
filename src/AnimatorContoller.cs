/*
 * Drives an Animator by playing a state or setting a bool, either at once or after a delay, and
 * can fire from Start. Execute stores the value and an optional name, and DoAction applies them
 * directly or through the PlayAction coroutine.
 */
using System.Collections;
using UnityEngine;

public class AnimatorContoller : MonoBehaviour
{
    public enum ControlMode
    {
        PlayAnimation,
        SetBool
    }

    [SerializeField]
    private bool whenOnStart;

    [SerializeField]
    Animator animator;

    [SerializeField]
    float delay;

    [SerializeField]
    ControlMode mode;

    [SerializeField]
    string parameterName;

    bool parameterBool = true;

    void Start()
    {
        if (whenOnStart)
            Execute(string.Empty, true);
    }

    public void Execute(string param = "", bool value = true)
    {
        parameterBool = value;

        // An empty param keeps the previous name, so later calls reuse it.
        if (param != string.Empty)
        {
            parameterName = param;
        }

        if (delay == 0)
        {
            DoAction();
        }
        else
        {
            StartCoroutine(PlayAction());
        }
    }

    /// <summary>
    /// The mode set here persists for later single-mode Execute calls.
    /// </summary>
    public void Execute(ControlMode mode, string param = "", bool value = true)
    {
        this.mode = mode;

        Execute(param, value);
    }

    void DoAction()
    {
        if(mode == ControlMode.PlayAnimation)
        {
            animator.Play(parameterName);
        }
        else
        {
            animator.SetBool(parameterName, parameterBool);
        }
    }

    IEnumerator PlayAction()
    {
        yield return new WaitForSeconds(delay);

        DoAction();
    }
}
