using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using ObjectsExtensionMethods;

/// <summary>
/// Panel element mover.
/// </summary>
public class PanelElementMover : MonoBehaviour 
{
	#region -- Serialized Fields --
    [SerializeField] private float moveTime = 0.4f;
    [SerializeField] private Transform unavailableAnchor;
    [SerializeField] private Transform availableAnchor;
    [SerializeField] private Button ButtonBlocked; // button when tool menu is open
    public GameObject PanelBlocker; // block when tool menu
    [SerializeField] private AudioSource sound;
	#endregion
    
    #region -- My Fields --
    /// <summary>
    /// This starts null, so the first ChangeShow always opens the panel toward availableAnchor.
    /// </summary>
    private Transform currentTarget;
    private ObjectsExtensionMethods.Mover mover;
    #endregion
    
    #region -- Properties --
    /// <summary>
    /// Determines whether this instance is moving.
    /// </summary>
    /// <value><c>true</c> if this instance is moving; otherwise, <c>false</c>.</value>
    public bool IsMoving
    {
        // mover is only assigned by StartMovingToCurrentTarget, so read this only after a move has
        // started.
        get { return mover.enabled; }
    }
    
    /// <summary>
    /// Determines whether this instance is visible.
    /// </summary>
    /// <value><c>true</c> if this instance is visible; otherwise, <c>false</c>.</value>
    public bool IsVisible
    {
        get{ return currentTarget == availableAnchor; }
    }
    #endregion
    
    #region -- Unity Methods --
    
    /// <summary>
    /// Changes the show.
    /// </summary>
    public void ChangeShow()
    {
        if(!GameData.current.mute)
            sound.Play();

        SetCurrentTarget(currentTarget == availableAnchor ? unavailableAnchor : availableAnchor);

        StartMovingToCurrentTarget(moveTime);
    }
    
    /// <summary>
    /// Sets the current target.
    /// </summary>
    /// <param name="currentTarget">Current target.</param>
    public void SetCurrentTarget(Transform currentTarget)
    {
        this.currentTarget = currentTarget;
        
        // Each call pushes or pops with no check for the same anchor. Open and close must
        // alternate to keep the StoryAnimationBlocker stack balanced.
        PanelBlocker.SetActive(currentTarget == availableAnchor);

        if (currentTarget == availableAnchor)
        {
            StoryAnimationBlocker.Push();
        }
        else
        {
            StoryAnimationBlocker.Pop();
        }
    }
    
    /// <summary>
    /// Gets the anchors distance.
    /// </summary>
    /// <returns>The anchors distance.</returns>
    private float GetAnchorsDistance()
    {
        return (availableAnchor.transform.localPosition - unavailableAnchor.transform.localPosition).magnitude;
    }
    
    /// <summary>
    /// Starts the moving to current target.
    /// </summary>
    /// <param name="moveTime">Move time.</param>
    public void  StartMovingToCurrentTarget(float moveTime)
    {
        // The button stays disabled until OnArrivedToTarget runs at the end of the move.
        if(ButtonBlocked)
            ButtonBlocked.interactable = false;
            
        var distanceRest = (currentTarget.localPosition - transform.localPosition).magnitude;
        // The time scales with the distance left, so reversing mid-move stays at the same speed.
        // For example, 0.4 with 100 of 200 units left gives 0.2.
        var adjustedMoveTime = moveTime*distanceRest/GetAnchorsDistance();
        mover = this.MoveTo(currentTarget.localPosition.x, currentTarget.localPosition.y,
                                      adjustedMoveTime, false);
        // The message is sent by method name, so renaming OnArrivedToTarget would leave the button
        // disabled.
        mover.SetFinalMessage(this.gameObject, "OnArrivedToTarget");
    }
    
    /// <summary>
    /// Raises the arrived to target event.
    /// </summary>
    private void OnArrivedToTarget()
    {
        if(ButtonBlocked)
            ButtonBlocked.interactable = true;
    }
    #endregion
}
