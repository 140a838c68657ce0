/*
 * Copies the inherited currentLevel into an Image fill amount every frame, and destroys its own
 * GameObject when it is disabled.
 */
using UnityEngine;
using UnityEngine.UI;

public class AnimatorProgressBarCounter : AnimatorFloatCounter
{
    [SerializeField] private Image progressIndicator;

    protected override void Update()
    {
        base.Update();
        progressIndicator.fillAmount = currentLevel;
    }

    private void OnDisable()
    {
        Destroy(gameObject);
    }
}
