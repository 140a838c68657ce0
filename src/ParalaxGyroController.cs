/*
 * Each frame feeds the device's tilt into two animator float parameters, so the animation follows
 * how the device is held.
 */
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
        Vector3 acceleration = Input.acceleration;
        // Each axis is clamped to [-1, 1] and then negated before it is set, so an x reading of
        // 1.4 is sent as -1.
        var gyroscopeX = acceleration.x < -1 ? -1 : acceleration.x > 1 ? 1 : acceleration.x;
        var gyroscopeY = acceleration.y < -1 ? -1 : acceleration.y > 1 ? 1 : acceleration.y;
        animator.SetFloat(parameterX, -gyroscopeX);
        animator.SetFloat(parameterY, -gyroscopeY);
    }

}
