/*
 * Holds a list of requirement parameters that Parameter.ChangeStart checks on Awake. Verify passes
 * only when every requirement passes.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class RequireStatAction : MonoBehaviour 
{
	public List<Parameter> requirements = new List<Parameter> ();

	private void Awake()
    {
        if (Parameter.ChangeStart(requirements, true))
        {
            Debug.LogErrorFormat("Object {0} Error", name);
        }
    }

    public virtual bool Verify()
    {
	    // Stops at the first failing requirement, and an empty list passes.
	    foreach (var item in requirements)
	    {
            if (!item.Verify())
            {
                return false;
            }
	    }

	    return true;
	}
}
