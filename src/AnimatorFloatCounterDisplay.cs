/*
 * Turns counter messages into a 0–1 animator float that moves toward a target over time.
 * DisplayDigitalValue and DisplayDigitalReset set that target after delay or resetDelay, and
 * Update fills upward at fillSpeed or drains downward at resetSpeed per second.
 */
using System.Collections;
using UnityEngine;

public class AnimatorFloatCounterDisplay : MonoBehaviour
{
    [SerializeField] private Animator animator;
    [SerializeField] private string parameterName;
    [SerializeField] private float fillSpeed = 0.1f;
    [SerializeField] private int fullCounterValue = 10;
    [SerializeField] float delay;
	[SerializeField] float resetDelay;
	[SerializeField] float resetSpeed = 0.2f;

    private float currentLevel;
    private float requeredLevel;

	private bool firstTime = true;

    private void DisplayDigitalValue(int counter)
    {
        StartCoroutine(SetCounterCoroutine(counter, delay));
    }

	private void DisplayDigitalReset(int counter)
	{
		StartCoroutine(SetCounterCoroutine(counter, resetDelay));
	}

    private void Update()
    {
        if (currentLevel == requeredLevel)
        {
            return;
        }

		if (currentLevel < requeredLevel)
		{
			currentLevel += Time.deltaTime * fillSpeed;
			// Clamping to the target lets the equality check at the start of Update stop further
			// work.
			currentLevel = currentLevel > requeredLevel ? requeredLevel : currentLevel;
		}

		if (currentLevel > requeredLevel)
		{
			currentLevel -= Time.deltaTime * resetSpeed;
			currentLevel = currentLevel < requeredLevel ? requeredLevel : currentLevel;
		}
        animator.SetFloat(parameterName, currentLevel);
    }

    private void SetCounter(int counter)
    {
        // The target is the fraction of fullCounterValue, clamped to 0–1; a counter of 5 out of 10
        // gives 0.5, which takes five seconds to reach from 0 at a fillSpeed of 0.1.
        requeredLevel = Mathf.Clamp((float) counter / fullCounterValue, 0, 1);
		// The first value is applied at once, so a loaded count appears without animating up from
		// zero.
		if (firstTime) {
			firstTime = false;
            currentLevel = requeredLevel;
            animator.SetFloat(parameterName, currentLevel);
		}
    }

    private IEnumerator SetCounterCoroutine(int counter, float delay)
    {
        if (delay == 0)
        {
            SetCounter(counter);
            yield return null;
            yield break;
        }
        yield return new WaitForSeconds(delay);
        SetCounter(counter);
    }
}
