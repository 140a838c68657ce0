/*
 * Intro story screen that types out a series of localized texts one character at a time and moves
 * on with each click. Once the texts run out, further clicks drive optional globe and journal
 * animations and then destroy the screen. The isBlock flag is shared by the typing and delay
 * coroutines, so clicks are ignored while text is being typed or for three seconds after each
 * journal step.
 */
using System;
using System.Collections;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public class IntroScreen : ScreenBase
{
    /// <summary>
    /// Localization keys for the story pages, shown in order; the index into this array also drives
    /// the journal steps after the last page.
    /// </summary>
    [SerializeField] private String[] keyStrings;

    [SerializeField] private Text textPanel;
    [SerializeField] private Animator animatorTextNext;
    [SerializeField] private Animator animatorJournal;
    [SerializeField] private Animator animatorGlobe;
    [SerializeField] private Text textData;
    [SerializeField] private GameObject boyd;

    /// <summary>
    /// Counts clicks. It stays a valid key index only while it is below keyStrings.Length.
    /// </summary>
    private int currentIndex;

    private bool isBlock;
    
    private Image image;

    /// <summary>
    /// Looping print sound started by the typing coroutine; it is kept so it can be removed when
    /// typing ends or the screen is destroyed.
    /// </summary>
    private AudioSource source;

    private void Start()
    {
        image = GetComponent<Image>();
        // Starts typing the first page at once, so the first click moves on to the second key.
        StartCoroutine(ShowStoryCoroutine(Localization.Instance.GetLocale(keyStrings[currentIndex])));

        if (textData != null)
        {
            // Uses the device's current date in its short local format, shown in color after the
            // localized journal caption.
            var date = System.DateTime.Now;
            var formatedDate = date.ToShortDateString();
            textData.text = Localization.Instance.GetLocale("INTRO_SCREEN_JOURNAL6") + "\n <color=#147832>" + formatedDate + "</color>";
        }        
    }

    public override void OnPointerClick(PointerEventData eventData)
    {
        // Clicks are ignored while a page is still typing or a journal step is blocking input.
        if (isBlock) return;

        AudioManager.Instance.Play((int)EAudio.CLICK);
        
        base.OnPointerClick(eventData);

        currentIndex++;

        // From the third click on, the optional boyd object is shown. It is never hidden again
        // here.
        if (currentIndex > 2 && boyd != null)
            boyd.SetActive(true);

        // With 4 keys: clicks 1 to 3 type pages 1 to 3, click 4 starts the journal, click 5 plays
        // its second click state, and click 6 destroys the screen.
        if (currentIndex < keyStrings.Length)
        {
            StartCoroutine(ShowStoryCoroutine(Localization.Instance.GetLocale(keyStrings[currentIndex])));
            animatorTextNext.SetTrigger("start");
        }
        else if(currentIndex == keyStrings.Length)
        {
            StartCoroutine(BlockCoroutine());

			// Without a journal animator the screen closes as soon as the last page has been
			// clicked past.
			if (animatorGlobe != null)
            	animatorGlobe.SetTrigger("finish");

            if (animatorJournal != null)
                animatorJournal.SetTrigger("start");
            else
                Destroy(this.gameObject);
        }
        else if (currentIndex == keyStrings.Length + 1)
        {
            StartCoroutine(BlockCoroutine());

            if (animatorJournal != null)
                animatorJournal.Play("introJournal_idle_click2");
            else
                Destroy(this.gameObject);
        }
        else
            Destroy(this.gameObject);
    }

    /// <summary>
    /// Typing takes about 0.7 seconds in total, whatever the text length. A 70-character text waits
    /// 0.01 seconds per character, and an empty text skips the loop.
    /// </summary>
    private IEnumerator ShowStoryCoroutine(string text)
    {
        isBlock = true;

        var length = 0;

        textPanel.text = string.Empty;

        source = AudioManager.Instance.Play((int)EAudio.PRINT, true);

        while (length < text.Length)
        {
            yield return new WaitForSeconds(0.7f / text.Length);
            textPanel.text = text.Substring(0, ++length);
        }

        isBlock = false;

        // Destroys only the AudioSource component that was returned, which stops the print sound.
        if (source != null)
            Destroy(source);
    }

    private IEnumerator BlockCoroutine()
    {
        isBlock = true;

        yield return new WaitForSeconds(3f);

        isBlock = false;
    }

    /// <summary>
    /// Also removes a still-running print sound if the screen closes in the middle of typing.
    /// </summary>
    public override void OnDestroy()
    {
        if(source != null)
            Destroy(source);

        base.OnDestroy();
    }
}
