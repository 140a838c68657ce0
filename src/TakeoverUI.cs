/*
 * Forwards button events from this scene object to the GUIController found by name at Start,
 * adding this object's id where the controller needs to know which item was clicked.
 */
using UnityEngine;

public class TakeoverUI : MonoBehaviour 
{
    public string data;
    public int id;
    public bool status;
    GUIController guiController;
    
    void Start () 
    {
        // Every handler below uses this cached reference, so they work only after Start has run.
        guiController = GameObject.Find("GUIController").GetComponent<GUIController>();
    }

    public void ShowTakeoverPanel() {
        guiController.ShowTakeoverPanel();
    }

    public void onLocationClick() {
        guiController.onLocationClick(id);
    }

    public void SelectGoon() {
        // Unlike the other handlers, this one also passes this GameObject along with id.
        guiController.SelectGoon(id, gameObject);
    }

    public void onSendGoons() {
        guiController.onSendGoons();
    }

    public void ContinueToResults() {
        guiController.ContinueToResults();
    }

    public void onHireGoonsButton() {
        guiController.onHireGoonsButton();
    }

    public void NextLocation() {
        guiController.NextLocation();
    }

    public void PreviousLocation() {
        guiController.PreviousLocation();
    }
}
