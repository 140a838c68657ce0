/*
 * Screen opener variant whose IsRequirement property always returns true.
 */
using UnityEngine;

public class OnClickTutorialOpener : OnClickScreenOpener 
{
	public override bool IsRequirement 
	{
		get 
		{
			return true;
		}
	}
}
