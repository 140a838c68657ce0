/*
 * Exposes body and head images and shows or hides its object.
 */
using UnityEngine;
using UnityEngine.UI;

public class BattleBodyController : MonoBehaviour {

	public Image body;
	public Image head;

	public void SetActive(bool isActive) {
		// Deactivating also hides all child objects and stops their updates.
		this.gameObject.SetActive(isActive);
	}
}
