using UnityEngine;

/// <summary>
/// The roulette's wheel: StartRotator spins it, StopRotator slows it down to a stop after a random
/// time, and the screen is told the angle where it stopped.
/// </summary>
public class RouletteRotator : MonoBehaviour
{
    [SerializeField]
    private RouletteScreen screen;
    // Degrees a second at full speed.
    [SerializeField]
    private float speed = 720f;
    [SerializeField]
    private float minStopTime = 1f;
    [SerializeField]
    private float maxStopTime = 2f;

    private bool isRotate;
    private float currentSpeed;
    private float deceleration;

    public void StartRotator()
    {
        isRotate = true;
        currentSpeed = speed;
        deceleration = 0f;
    }

    public void StopRotator()
    {
        if (isRotate)
            deceleration = speed / Random.Range(minStopTime, maxStopTime);
    }

    private void Update()
    {
        if (!isRotate)
            return;

        transform.Rotate(0f, 0f, -currentSpeed * Time.deltaTime);
        currentSpeed -= deceleration * Time.deltaTime;
        if (currentSpeed > 0f)
            return;

        isRotate = false;
        screen.OnStopRouletteRotator(transform.localEulerAngles.z);
    }
}
