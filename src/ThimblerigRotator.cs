/*
 * Runs a cup-shuffling minigame. Shuffle starts a coroutine that shows the cup holding the chip,
 * closes it, and then performs random pair swaps that grow in number and speed with currentRound.
 * Each swap parents two cups to an anchor and spins it 180 degrees, and the finish message puts
 * the cups back under the anchors' parent. SetRoundComplete advances the round and, once the
 * screen reports completion, opens the chip cup and destroys the parent object.
 */
using ObjectsExtensionMethods;
using UnityEngine;

public class ThimblerigRotator : MonoBehaviour
{
    [SerializeField]
    private Transform[] Anchors;
    [SerializeField]
    private CupController[] cups;
    [SerializeField]
    private Transform chip;
    [SerializeField]
    private ThimblerigScreen screen;

    private int numberShuffle = 20;
    private float speed;
    private CupController currentCup;

    public int currentRound;

    private void Awake()
    {
        // The chip belongs to cups[1], and swaps move that cup, so the chip's cup is tracked by
        // object rather than by position.
        currentCup = cups[1];
    }

    public CupController GetCupWithChip()
    {
        return currentCup;
    }

    public void Shuffle()
    {
        // Round 0 gives 0.4, round 1 gives 0.3 and round 2 gives 0.2.
        speed = 0.4f - currentRound * 0.1f;
        StartCoroutine(ShuffleCoroutine());
    }

    public void SetRoundComplete()
    {
        // The screen receives the finished round's number before it is incremented.
        screen.SetRoundComplete(currentRound);
        currentRound++;
        if (screen.IsComplite)
        {
            FinishOpenCup();
        }
    }

    public void BlockCups(bool value)
    {
        foreach (var item in cups)
        {
            // Blocking turns raycast targeting off, so the flag is inverted.
            item.SetRaycastTarget(!value);
        }
    }

    public void FinishOpenCup()
    {
        currentCup.OpenAnimation();
        BlockCups(true);
        Destroy(transform.parent.gameObject, 1f);
    }

    private System.Collections.IEnumerator ShuffleCoroutine()
    {
        AudioManager.Play("ChipCrush", true);
        BlockCups(true);
        currentCup.Open();

        yield return new WaitForSeconds(1f);

        currentCup.Close();
        CupController.ResetGame();

        yield return new WaitForSeconds(1f);

        // Round 0 gives 20 swaps, and round 1 gives 30.
        var steps = GetSteps(numberShuffle + currentRound * 10);
        foreach (var step in steps)
        {
            // Each swap's speed moves 0.03 up or down, for example 0.37 or 0.43 in round 0, while
            // the wait below uses the base speed.
            var sign = Random.Range(-1f, 1f) > 0 ? 1 : -1;
            float spd = speed + sign * 0.03f;

            switch (step)
            {
                case 0:
                    Rotate(GetLeft().transform, GetCenter().transform, Anchors[step], spd);
                    break;
                case 1:
                    Rotate(GetCenter().transform, GetRight().transform, Anchors[step], spd);
                    break;
                case 2:
                    Rotate(GetLeft().transform, GetRight().transform, Anchors[step], spd);
                    break;
            }
            yield return new WaitForSeconds(speed * 1.2f);
        }
        BlockCups(false);
    }

    private void Rotate(Transform t1, Transform t2, Transform parent, float speed)
    {
        AudioManager.Play("SwapSuccess", true);
        // The anchor turns one way, and both cups get the opposite direction flag.
        bool isLeft = Random.Range(0f, 1f) > 0.5f;
        t1.SetParent(parent, true);
        t1.RotateTo(180f, speed, false, !isLeft);
        t2.SetParent(parent, true);
        t2.RotateTo(180f, speed, false, !isLeft);
        parent.RotateTo(180f, speed, false, isLeft).SetFinalMessage(gameObject, "OnArrivedToTarget");
    }

    private void OnArrivedToTarget()
    {
        foreach (var item in cups)
        {
            // World positions are kept, so the cups stay where the swap left them, and zeroing the
            // anchors readies them for the next swap.
            item.transform.SetParent(Anchors[0].transform.parent, true);
        }
        foreach (var item in Anchors)
        {
            item.localEulerAngles = Vector3.zero;
        }
    }

    private System.Collections.Generic.List<int> GetSteps(int count)
    {
        System.Collections.Generic.List<int> result = new System.Collections.Generic.List<int>();
        // Starting at 2 means the first step is never 2, and the retry below keeps any two
        // consecutive steps different.
        int lastStep = 2;
        for (int i = 0; i < count; i++)
        {
            int variant = Random.Range(0, 3);
            variant = variant != 3 ? variant : 2;
            if (lastStep == variant)
            {
                i--;
                continue;
            }
            lastStep = variant;
            result.Add(variant);
        }
        return result;
    }

    private CupController GetLeft()
    {
        // Cups are found by their current position, so these roles follow the swaps. Array.Find
        // returns null if no cup matches.
        return System.Array.Find(cups, x => x.GetComponent<RectTransform>().anchoredPosition.x < -100);
    }

    private CupController GetRight()
    {
        return System.Array.Find(cups, x => x.GetComponent<RectTransform>().anchoredPosition.x > 100);
    }

    private CupController GetCenter()
    {
        return System.Array.Find(cups, x => x.GetComponent<RectTransform>().anchoredPosition.x < 100 && x.transform.localPosition.x > -100);
    }
}
