/*
 * Battle tutorial step that points at the inventory's "sand" tool. It scrolls the inventory so
 * that holder is in view, then lays a clone over it; clicking the clone passes the real tool on
 * and closes the tutorial.
 */
using UnityEngine;
using UnityEngine.UI;

public class TutorialScreenBattleSelectTool : TutorialScreenClickObject 
{
	public override GameObject ClickObject 
	{
		get 
		{
			return Inventory.Instance.FindToolHolder("sand") ? Inventory.Instance.FindToolHolder("sand").gameObject : null; 
		}
	}

    public override GameObject AddClickObject()
	{
      
        GameObject prefub = ClickObject;
		ToolHolder holder = prefub.GetComponent<ToolHolder>();
        int holderPosition = Inventory.Instance.GetHolderPosition(holder);
        float newPosX;

        // Holders after index 4 need scrolling, 152 units per holder: index 6 of 20 gives x =
        // -912. With four or fewer holders after it, scrolling stops at the organizer's full
        // width.
        if (holderPosition > 4)
        {
            if(Inventory.Instance.GetHolderCount() - holderPosition > 4)
                newPosX = -holderPosition * 152;
            else
                newPosX = -Inventory.Instance.organizer.GetComponent<RectTransform>().sizeDelta.x;
        }
        else
            newPosX = 0;
        Inventory.Instance.organizer.transform.localPosition = new Vector3(newPosX, Inventory.Instance.organizer.transform.localPosition.y, Inventory.Instance.organizer.transform.localPosition.z);
        


		GameObject newObj = Instantiate(prefub);
		ToolHolder Newholder = newObj.GetComponent<ToolHolder>();

        Newholder.toolAncher.GetChild(0).GetComponent<Image>().raycastTarget = false; 

        Newholder.toolAncher.gameObject.AddComponent<OnClickTransfer>().transferObject = holder.Tool as DefaultTool;
        Newholder.toolAncher.gameObject.AddComponent<OnClickDelegatController>().onClick += RemoveScreen;

        newObj.transform.SetParent(AnchorClickObject ,false);

        // Matches the original holder's world position, so the clone covers it exactly.
        newObj.transform.position = prefub.transform.position;
        Arrow.position = newObj.transform.position + new Vector3(0, 30);
		return newObj;
	}
}
