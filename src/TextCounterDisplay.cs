/*
 * Counts a number shown as text up or down toward a target, with a looping sound while it runs.
 * DisplayDigitalValue animates the change, while SetTextValue jumps at once and sets the level the
 * next count starts from.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.UI;

public class TextCounterDisplay : MonoBehaviour {

    [SerializeField]
    private Text textCounter;

    [SerializeField]
    private float delay;

    private float fillSpeed = 20f;
    private float currentLevel = 0;

    private float requeredLevel = 0;

    private Coroutine playCoroutine;
    private AudioSource source;
    
    public void DisplayDigitalValue(int counter)
    {
        // Restarts from the currently shown level, so a new target takes over mid-count; the cut
        // count's sound ends with it.
        if (playCoroutine != null)
        {
            StopCoroutine(playCoroutine);
            if (source != null) Destroy(source);
        }
        
        requeredLevel = counter;
        playCoroutine = StartCoroutine(PlayCoroutine());
    }

    private void Draw()
    {
        textCounter.text = Mathf.FloorToInt(currentLevel).ToString();
    }

    IEnumerator PlayCoroutine()
    {
        if (requeredLevel > currentLevel)
        {
            // Only rises wait the configured delay before counting; falls start at once.
            yield return new WaitForSeconds(delay);
        }
        source = AudioManager.Instance.Play(30, true);
        // Speed covers the gap in one second but never drops under 20 per second: 5 to 500 takes a
        // second, and 0 to 10 takes half a second.
        fillSpeed = Mathf.Abs(requeredLevel - currentLevel);
        fillSpeed = (fillSpeed < 20) ? 20 : fillSpeed; 
        while (currentLevel != requeredLevel)
        {
            float step = Time.deltaTime * fillSpeed;

            float delta = requeredLevel - currentLevel;
            if (delta > 0)
            {
                // Snapping the last step onto the target lets the != loop test end.
                if (delta < step)
                {
                    currentLevel = requeredLevel;
                }
                else
                {
                    currentLevel += step;
                }
            }
            else
            {
                if (delta * -1 < step)
                {
                    currentLevel = requeredLevel;
                }
                else
                {
                    currentLevel -= step;
                }
            }

            Draw();
            yield return null;
        }
        playCoroutine = null;
        if (source != null)
        {
            Destroy(source);
        }
    }

    public void SetTextValue(int counter)
    {
        // A running count ends next frame, since level and target now match.
        requeredLevel = counter;
        currentLevel = requeredLevel;
        Draw();
    }
}
