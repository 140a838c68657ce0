/*
 * Adds up the values of a list of parameters into one chance modifier, but yields zero when
 * checking is enabled and a requirement component on the same GameObject reports failure. Awake
 * runs the parameter list through Parameter.ChangeStart and logs an error naming the object when
 * that call returns true.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class ChanceModifier : MonoBehaviour, IChanceModifier 
{
    [SerializeField]
    protected bool check_requirements = true;

    [SerializeField]
    protected List<Parameter> modifiers = new List<Parameter>();

    private void Awake()
    {
        if (Parameter.ChangeStart(modifiers, true))
        {
            Debug.LogErrorFormat("Object {0} Error", name);
        }
    }

    public virtual float GetModifier()
    {
        float result = 0f;

        // RequirementsFail is true when the requirements fail, so a failed check returns zero.
        if (check_requirements && RequirementsFail())
        {
            return result;
        }

        foreach (Parameter modifier in modifiers)
        {
            result += modifier.GetModifier();
        }

        return result;
    }

    public bool RequirementsFail()
    {
        var requirement = GetComponent<RequireStatAction>();
        return requirement != null && !requirement.Verify();
    }
}
