/*
 * Each fixed step, moves and turns the object from raw input axes, easing each velocity component
 * and the yaw rate toward input times its maximum by at most acceleration times the step, then
 * moving along the camera's facing.
 */
using UnityEngine;

public class CameraMovement : MonoBehaviour
{
    private Camera cam;

    public float accel = 20f, maxVel = 10f , anglAccel = 40f, maxAnglVel = 60f;

    private float horizontalInput, lengthInput, verticalInput, rotationInput;
    /// <summary>
    /// Kept in local space and turned into a world direction only when applied.
    /// </summary>
    private Vector3 currVel;
    private float currAnglVel;

    // Start is called before the first frame update
    void Start()
    {
        currVel = Vector3.zero;
        cam     = this.gameObject.GetComponent<Camera>();
        UpdateInputs();
    }

    void FixedUpdate()
    {
        float deltaTime = Time.deltaTime;
        UpdateInputs();
        
        currVel.x = CalculateOffsetPosition(horizontalInput, currVel.x, deltaTime);
        currVel.y = CalculateOffsetPosition(verticalInput, currVel.y, deltaTime);
        currVel.z = CalculateOffsetPosition(lengthInput, currVel.z, deltaTime);

        // With anglAccel 40 and a 0.02 step, the turn rate changes by at most 0.8 per step, so
        // full input takes 75 steps to reach 60.
        float finalRotationInput = rotationInput * maxAnglVel - currAnglVel;
        finalRotationInput = Mathf.Clamp(finalRotationInput, -anglAccel * deltaTime, anglAccel * deltaTime);
        currAnglVel += finalRotationInput;

        // Uses cam, which Start sets.
        Vector3 finalVel = cam.transform.TransformDirection(currVel);
        gameObject.transform.Rotate(new Vector3(0, currAnglVel * deltaTime, 0));
        gameObject.transform.position += finalVel * deltaTime;
    }

    private void UpdateInputs()
    {
        horizontalInput     = Input.GetAxisRaw("Horizontal");
        lengthInput         = Input.GetAxisRaw("Vertical");
        verticalInput       = Input.GetAxisRaw("Fire1");
        rotationInput       = Input.GetAxisRaw("Fire2");
    }

    private float CalculateOffsetPosition(float inputAxis, float initialOffset, float deltaTime)
    {
        // With maxVel 10, accel 20 and a 0.02 step, input 1 from rest gives 0.4, and input 0 at
        // speed 10 gives 9.6.
        return Mathf.Clamp(inputAxis * maxVel - initialOffset, -accel * deltaTime, accel * deltaTime) + initialOffset;
    }
}
