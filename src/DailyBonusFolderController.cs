/*
 * Shows one daily bonus reward slot and animates its collection. SetTool loads the reward sprite.
 * GetTool equips the reward, moves the image down out of the folder and squeezes the folder to
 * zero width. Each tween reports back by message to a private handler, which restores the image's
 * place or shows the check mark. ShowTool turns the check mark back into the reward.
 */
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;
using ObjectsExtensionMethods;

public class DailyBonusFolderController : MonoBehaviour {

    [SerializeField]
    private GameObject line;

    [SerializeField]
    private GameObject ok;

    [SerializeField]
    protected Image toolImage;

    private Vector3 startPosition;

    public string ToolName { get; protected set; }

    private void Awake()
    {
        // Saved so OnArrivedMove can put the image back after it has moved.
        startPosition = toolImage.transform.localPosition;
    }

    public virtual void SetTool(string toolName)
    {
        ToolName = toolName;
        toolImage.sprite = SpriteManager.Instatce.GetSprite("Tools/" + toolName + "/inv");
    }

    public void SetOk(bool isOk = true)
    {
        toolImage.gameObject.SetActive(!isOk);
        line.SetActive(!isOk);
        ok.SetActive (isOk);
    }

    public virtual void GetTool()
    {
		PlayerInfo.Instance.EquipItem(ToolName, true, false, true, false);
        // Reparented out of the folder so the folder's horizontal squeeze does not distort the
        // moving image.
        toolImage.transform.SetParent(transform.parent, true);
        toolImage.Move(0, -300, 0.3f).SetFinalMessage(gameObject, "OnArrivedMove");
        this.ScaleTo(new Vector2(0,1), 0.15f).SetFinalMessage(gameObject, "OnArrivedScale");
    }

    public void ShowTool()
    {
        this.ScaleTo(new Vector2(0, 1), 0.15f).SetFinalMessage(gameObject, "OnArrivedShowTool");
    }

    private void OnArrivedMove()
    {
        toolImage.transform.SetParent(transform, true);
        toolImage.transform.localPosition = startPosition;
        toolImage.gameObject.SetActive(false);
    }

    private void OnArrivedScale()
    {
        line.SetActive(false);
        ok.SetActive(true);
        this.ScaleTo(Vector2.one, 0.15f);
    }

    private void OnArrivedShowTool()
    {
        toolImage.gameObject.SetActive(true);
        line.SetActive(true);
        ok.SetActive(false);
        this.ScaleTo(Vector2.one, 0.15f);
    }
}
