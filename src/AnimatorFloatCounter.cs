/*
 * Eases an Animator float up toward a counter's share of fullCounterValue: DisplayDigitalValue
 * sets the target, and Update climbs toward it at fillSpeed per second.
 */
using UnityEngine;

public class AnimatorFloatCounter : MonoBehaviour
{
    [SerializeField]
    private float fillSpeed = 0.1f;

    [SerializeField]
    int fullCounterValue = 10;

    [SerializeField]
    private Animator animator;

    [SerializeField]
    string parameterName;

    private float requeredLevel;
    protected float currentLevel;

    private bool firstTime = true;
    
    private void DisplayDigitalValue(int counter)
    {
        // Example: counter 4 with fullCounterValue 10 gives 0.4, and anything above 10 clamps to
        // 1.
        requeredLevel = Mathf.Clamp((float) counter/fullCounterValue, 0, 1);

        if(firstTime)
        {
            firstTime = false;

            currentLevel = requeredLevel;

            animator.SetFloat(parameterName, currentLevel);
        }
    }

    protected virtual void Update()
    {
        if(currentLevel == requeredLevel)
            return;

        if(currentLevel < requeredLevel)
            currentLevel += Time.deltaTime * fillSpeed;

        // Caps overshoot, and also snaps straight down when the target drops.
        if(currentLevel > requeredLevel)
            currentLevel = requeredLevel;

        animator.SetFloat(parameterName, currentLevel);
    }
}
