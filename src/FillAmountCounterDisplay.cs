/*
 * Shows a counter as a filled image and a number, moving toward each new value over a fixed time.
 * Each value becomes a 0 to 1 level of fullCounterValue. The first value is drawn at once; later
 * ones start a per-frame coroutine unless one is already running. OnEnable and OnDisable keep the
 * coroutine going across hiding.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.UI;

public class FillAmountCounterDisplay : MonoBehaviour {

    [SerializeField]
    private Image imageFill;

    [SerializeField]
    private Text textCounter;

    [SerializeField]
    private float fillSpeed = 0.1f;

    [SerializeField]
    private float timeAnimation = 1;

    [SerializeField]
    private int fullCounterValue = 10;

    [SerializeField]
    private bool firstStart = true;

    private float currentLevel = 0;

    private float requeredLevel = 0;

    private Coroutine playCoroutine;

    public void DisplayDigitalValue(int counter, bool isSound = false) {
        // With fullCounterValue 10, a counter of 7 gives 0.7, and 15 is clamped to 1.
        requeredLevel = Mathf.Clamp ((float)counter / fullCounterValue, 0, 1);
        if (firstStart)
        {
            firstStart = false;
            currentLevel = requeredLevel;
            Draw();
        }
        else if (playCoroutine == null)
        {
            playCoroutine = StartCoroutine(PlayCoroutine(isSound));
        }
    }

    void OnEnable()
    {
        // A fill cut off by hiding the object goes on from where it stopped.
        if (currentLevel != requeredLevel)
        {
            playCoroutine = StartCoroutine(PlayCoroutine(false));
        }
    }

    void OnDisable()
    {
        // Hiding the object stops its coroutine, so the next value or OnEnable starts a new one.
        playCoroutine = null;
    }

    private void Draw()
    {
        if (imageFill != null)
        {
            imageFill.fillAmount = currentLevel;
        }
        if (textCounter != null)
        {
            textCounter.text = Mathf.FloorToInt(currentLevel * fullCounterValue).ToString();
        }
    }

    IEnumerator PlayCoroutine(bool isSound) {
        AudioSource source = null;
        if (isSound)
        {
            source = AudioManager.Instance.Play(30, true);
        }
        // Speed is chosen so the whole gap takes timeAnimation seconds: from 0.2 to 0.7 with 1
        // second gives 0.5 per second.
        fillSpeed = Mathf.Abs(requeredLevel - currentLevel) / timeAnimation;
        while (currentLevel != requeredLevel) {
            float step = Time.deltaTime * fillSpeed;
            
            float delta = requeredLevel - currentLevel;
            if (delta > 0)
            {
                // The last step lands exactly on the target so the != loop test can end.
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
        if(source != null)
        {
            Destroy(source);
        }
    }

    public void SetTextValue(int counter)
    {
        textCounter.text = counter.ToString();
    }

}
