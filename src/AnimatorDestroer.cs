/*
 * Destroys its object after delay and plays the placement sound. This happens at Start, or, when
 * whenOnGeneralEvent is set, once the event panel has closed.
 */
using System;
using UnityEngine;

public class AnimatorDestroer : MonoBehaviour
{
    [SerializeField]
    private bool whenOnGeneralEvent;

    [SerializeField]
    private Animator animator;

    [SerializeField]
    private float delay;

    public System.Action onDestroy;

    private void Start()
    {
        if (this.whenOnGeneralEvent)
        {
            // A disabled animator marks the pending case. Update enables it again when it acts, so
            // the destroy is scheduled just once.
            this.animator.enabled = false;
        }
        else
        {
            UnityEngine.Object.Destroy(base.gameObject, this.delay);
            AudioManager.Instance.Play((int)EAudio.PLACE, true, 0f);
        }
    }

    private void Update()
    {
        if (!this.animator.enabled && !PanelManager.Instance.EventPanel.gameObject.activeSelf)
        {
            this.animator.enabled = true;
            UnityEngine.Object.Destroy(base.gameObject, this.delay);
            AudioManager.Instance.Play((int)EAudio.PLACE, true, 0f);
        }
    }

    private void OnDestroy()
    {
        this.onDestroy();
    }
}
