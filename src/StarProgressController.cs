/*
 * Shows this object only if the character with ID has been completed.
 */
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;


public class StarProgressController : MonoBehaviour {

    [SerializeField]
    private int ID;

    public void Start() {
        gameObject.SetActive(GameData.current.HasCharacterCompleted(ID));
    }
}
