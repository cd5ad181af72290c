using UnityEngine;

public class Rotator : MonoBehaviour
{
    public Vector3 rotateSpeed;
    // Update is called once per frame
    void Update()
    {
        // rotateSpeed is in degrees per second around each local axis, scaled by frame time.
        transform.localRotation *= Quaternion.Euler(rotateSpeed * Time.deltaTime);
    }
}
