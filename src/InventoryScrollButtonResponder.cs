/*
 * Scrolls a horizontal ScrollRect by a fixed step after a press. OnPress sets a target position
 * and starts from the current scroll position. Update then moves toward the target by fillSpeed
 * per second and snaps once within 0.005, after which it stops writing the position.
 */
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Inventory scroll button responder.
/// </summary>
public class InventoryScrollButtonResponder : MonoBehaviour
{
	#region -- Serialized Fields --
    [SerializeField] private ScrollRect scrollRect;
    [SerializeField] private float fillSpeed = 0.1f;
	#endregion
    
    #region -- My Fields --
    private float currentLevel;
    private float requeredLevel;
    #endregion

    #region -- Unity Methods --
    
    /// <summary>
    /// Raises the press event.
    /// </summary>
    public void OnPress()
    {
        // The step is 2 divided by the holder count, clamped to 0..1, with fillSpeed's sign; for
        // example, 10 holders give a step of 0.2.
        requeredLevel = scrollRect.horizontalNormalizedPosition +
                                    Mathf.Clamp(1.0f/Inventory.Instance.GetHolderCount()*2, 0, 1)*Mathf.Sign(fillSpeed);
        currentLevel = scrollRect.horizontalNormalizedPosition;
    }
        
    /// <summary>
    /// Update this instance.
    /// </summary>
    void Update ()
    {
        if (currentLevel == requeredLevel)
        {
            return;
        }
        else if (Mathf.Abs(currentLevel - requeredLevel) < 0.005f)
        {
            currentLevel = requeredLevel;
        }
        else
        {
            currentLevel += Time.deltaTime*fillSpeed;
        }

        scrollRect.horizontalNormalizedPosition = currentLevel;
    }
    #endregion
}
