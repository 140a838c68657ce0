/*
 * Reacts to DisplayDigitalValue once the counter reaches counterValue, either by playing the
 * animator state named parameterName or by setting that bool to true. Nothing here sets the bool
 * back to false, and DisplayDigitalReset is not handled.
 */
using UnityEngine;

public class PlayAnimationOnCounterValueContoller : MonoBehaviour
{
    public enum ControlMode
    {
        PlayAnimation,
        SetBool
    };

    [SerializeField] private Animator animator;
    [SerializeField] private ControlMode mode;
    [SerializeField] private string parameterName;
    [SerializeField] private int counterValue = 10;

    private void DisplayDigitalValue(int counter)
    {
        if (counter < counterValue)
        {
            return;
        }

        if (mode == ControlMode.PlayAnimation)
        {
            animator.Play(parameterName);
        }
        else
        {
            animator.SetBool(parameterName, true);
        }
    }
}
