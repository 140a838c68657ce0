using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

/// <summary>
/// A cup of the shell game. While the cups take taps, the first tap of a round picks a cup: the cup
/// with the chip completes the round, any other ends the game with the chip shown.
/// </summary>
public class CupController : MonoBehaviour, IPointerClickHandler
{
    [SerializeField]
    private ThimblerigRotator rotator;
    [SerializeField]
    private Image image;
    [SerializeField]
    private Animator animator;
    // Shown under this cup while it is open and holds the chip.
    [SerializeField]
    private GameObject chip;

    private static bool isPicked;

    /// <summary>
    /// A new round: the next tap picks again.
    /// </summary>
    public static void ResetGame()
    {
        isPicked = false;
    }

    public void SetRaycastTarget(bool value)
    {
        image.raycastTarget = value;
    }

    public void Open()
    {
        animator.SetBool("open", true);
        chip.SetActive(rotator.GetCupWithChip() == this);
    }

    public void Close()
    {
        animator.SetBool("open", false);
        chip.SetActive(false);
    }

    public void OpenAnimation()
    {
        animator.Play("OpenAnimation");
        Open();
    }

    public void OnPointerClick(PointerEventData eventData)
    {
        if (!image.raycastTarget || isPicked)
            return;
        isPicked = true;
        rotator.BlockCups(true);
        Open();
        if (rotator.GetCupWithChip() == this)
            rotator.SetRoundComplete();
        else
            rotator.FinishOpenCup();
    }
}
