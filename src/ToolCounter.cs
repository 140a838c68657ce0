using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

/// <summary>
/// Tool counter.
/// </summary>
public class ToolCounter : MonoBehaviour 
{
	#region -- Serialized Fields --
    [SerializeField] private Text textField;
    [SerializeField] private GameObject bg_text;
	#endregion
    
    #region -- My Fields --
    /// <summary>
    /// This starts at 1 because a single tool shows no number badge.
    /// </summary>
    private int counter = 1;
    
    #endregion
    
    #region -- Properties --
    /// <summary>
    /// Gets the counter.
    /// </summary>
    /// <value>The counter.</value>
    public int Counter { get {return counter;} }
    #endregion
    
    #region -- Unity Methods --
    
    /// <summary>
    /// Add this instance.
    /// </summary>
    public void Add()
    {
        // After incrementing, the count is at least 2 whenever it started at 1 or more, so the
        // badge is shown.
        bg_text.SetActive(true);
        textField.text = (++counter).ToString();
    }
    
    /// <summary>
    /// Less this instance.
    /// </summary>
    public void Less()
    {
        textField.text = (--counter).ToString();
        
        // The text is still updated, but the badge is hidden at 1 or below. There is no lower
        // bound on the count.
        bg_text.SetActive(counter > 1);
    }
    #endregion
}
