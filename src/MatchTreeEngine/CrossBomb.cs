/*
 * A line-clearing bomb chip that, when triggered, crushes every slot in its row or column, working
 * outward from itself. InitChipFunction copies the Chip's direction, and DirectionBomb uses it to
 * rotate the sprite. Start plays a show animation and then an idle loop. DestroyChipFunction marks
 * the chip as matching and detaches it from its slot. It then turns gravity off along the whole
 * line, runs the DestroyChips sweep, checks crab movement, and restores gravity before destroying
 * the object.
 */
namespace MatchTreeEngine
{
using System.Collections;
using UnityEngine;

[RequireComponent(typeof(Chip))]
public class CrossBomb : MonoBehaviour
{	
	Chip chip;
	eDirectionChip direction;
	
	/// <summary>
	/// Horizontal directions turn the sprite plus or minus 90 degrees about z, and any other value
	/// resets it to zero. The stored direction later picks the sweep axis.
	/// </summary>
	public void DirectionBomb(eDirectionChip d)
	{
		if(d == eDirectionChip.hLeft)
			chip.gameObject.transform.localRotation = Quaternion.Euler(0,0,90);
		else
		if(d == eDirectionChip.hRight)
			chip.gameObject.transform.localRotation = Quaternion.Euler(0,0,-90);
		else
			chip.gameObject.transform.localRotation = Quaternion.Euler(0,0,0);
		
		direction = d;
	}
	
	void Awake()
	{
		chip = GetComponent<Chip>();
	}
	
	void Start()
	{
		StartCoroutine(ShowThenIdleLoop());
	}
	
	/// <summary>
	/// Reads chip, which Awake sets, so this must run after Awake.
	/// </summary>
	public void InitChipFunction()
	{
		direction = chip.direction;
		DirectionBomb(direction);
	}

	IEnumerator ShowThenIdleLoop()
	{
		chip.Animation.Play("Rocket_show_animation");
		yield return new WaitForSeconds(chip.Animation.Length("Rocket_show_animation"));

		// The check on this stops the idle loop if the component was destroyed during the wait. It
		// also skips the loop once destruction has set matching.
		if (this == null || chip.matching) yield break;
		chip.Animation.Play("Rocket_idle_animation", true);
	}
	
	IEnumerator DestroyChipFunction()
	{
		chip.matching = true;

		chip.Animation.Stop();
		chip.Animation.Play("Rocket_end_animation");
		AudioManager.Play("CrossBombCrush");
		
		// The slot coordinates are read before ParentRemove detaches the chip.
		int sx = chip.GetParentSlot().x;
		int sy = chip.GetParentSlot().y;
		
		chip.ParentRemove();
		
		yield return new WaitForSeconds(0.1f);
		
		int width = FieldAssistant.main.field.width;
		int height = FieldAssistant.main.field.height;
		
		AnimationAssistant.main.Explode(this.transform.position, 3, 15);
		
		bool horisontal = direction == eDirectionChip.hLeft
					   || direction == eDirectionChip.hRight;

		int length = horisontal? width : height;
		
		// Gravity goes off from the bomb's own slot outward in both directions. The loop runs
		// while either side is still on the board, so the shorter side also receives indices past
		// the edge.
		if(horisontal)
			for(int i = sx, j = sx + 1; i > -1 || j < length; i--, j++)
			{
				FieldAssistant.main.DisableSlotGravity(i, sy);			
				FieldAssistant.main.DisableSlotGravity(j, sy);			
			}
		else
			for(int i = sy, j = sy + 1; i > -1 || j < length; i--, j++)
			{
				FieldAssistant.main.DisableSlotGravity(sx, i);			
				FieldAssistant.main.DisableSlotGravity(sx, j);			
			}
		
		// Gravity is restored only after the whole sweep has finished.
		yield return StartCoroutine(DestroyChips(sx, sy, length, horisontal));
		SessionAssistant.main.CheckCrabMovement();
		

		if(horisontal)
			for(int i = sx, j = sx + 1; i > -1 || j < length; i--, j++)
			{
				FieldAssistant.main.RestoreSlotGravity(i, sy);			
				FieldAssistant.main.RestoreSlotGravity(j, sy);			
			}
		else
			for(int i = sy, j = sy + 1; i > -1 || j < length; i--, j++)
			{
				FieldAssistant.main.RestoreSlotGravity(sx, i);			
				FieldAssistant.main.RestoreSlotGravity(sx, j);			
			}

		yield return new WaitForSeconds(0.1f);
		
		chip.matching = false;

		float duration = chip.Animation.Length("Rocket_end_animation");
		// The object is destroyed 1.5 seconds before the end animation's length has elapsed.
		yield return new WaitForSeconds(duration - 1.5f);
		Destroy(gameObject);
	}
	
	/// <summary>
	/// The sweep skips the bomb's own slot and crushes one pair every 0.07 seconds. For example,
	/// with width 8 and x 2 it visits (1,3), (0,4), (-1,5), (-2,6) and (-3,7).
	/// </summary>
	IEnumerator DestroyChips(int x, int y, int length, bool horisontal)
	{
		if(horisontal)
			for(int l = x - 1, r = x + 1; l > -1 || r < length; l--, r++)
			{
				FieldAssistant.main.SlotCrush(l, y, false);
				FieldAssistant.main.SlotCrush(r, y, false);
			    yield return new WaitForSeconds(0.07f);
			}
		else
			for(int u = y - 1, d = y + 1; u > -1 || d < length; u--, d++)
			{
				FieldAssistant.main.SlotCrush(x, u, false);
				FieldAssistant.main.SlotCrush(x, d, false);
				yield return new WaitForSeconds(0.07f);
			}
	}
}
}
