using UnityEngine;



public class ParalaxGyroController : MonoBehaviour {

    [SerializeField]
    private Animator animator;
    [SerializeField]
    private string parameterX;
    [SerializeField]
    private string parameterY;

    void Start() {

    }

    // Update is called once per frame
    void Update() {
        GyroModifyAnimator();
    }

    private void GyroModifyAnimator() {
        Vector3 accelerator = Input.acceleration;
        // Each axis is clamped to [-1, 1] and then negated, so an x reading of 1.3 sends -1 to
        // parameterX.
        var gyroscopeX = accelerator.x < -1 ? -1 : accelerator.x > 1 ? 1 : accelerator.x;
        var gyroscopeY = accelerator.y < -1 ? -1 : accelerator.y > 1 ? 1 : accelerator.y;
        animator.SetFloat(parameterX, -gyroscopeX);
        animator.SetFloat(parameterY, -gyroscopeY);
    }

}
