using UnityEngine;

public class PlanetRotate : MonoBehaviour
{

    public Transform objectToRotateAround;
    public float rotationSpeed = 4;

    // Update is called once per frame
    void Update()
    {
        // Turns at rotationSpeed degrees per second about world up, independent of frame rate.
        transform.RotateAround(objectToRotateAround.position, Vector3.up, rotationSpeed * Time.deltaTime);
    }
}
