/*
 * Spins the object every frame around the local axis chosen by objectRotationAxis, at
 * rotationSpeed degrees per second; Steering values other than the three axes leave it still.
 */
using UnityEngine;

public class ObjectRotateInAxis : MonoBehaviour
{
    public Steering objectRotationAxis;
    public float rotationSpeed;
    void Start()
    {
    }

    // Update is called once per frame
    void Update()
    {
        if (objectRotationAxis == Steering.yAxis)
        {
            // Scaling by deltaTime keeps the speed independent of frame rate, so a speed of 90
            // gives a quarter turn per second.
            transform.Rotate(Vector3.up * Time.deltaTime * rotationSpeed);
        }
        else if (objectRotationAxis == Steering.zAxis)
        {
            transform.Rotate(Vector3.forward * Time.deltaTime * rotationSpeed);
        }
        else if (objectRotationAxis == Steering.xAxis)
        {
            transform.Rotate(Vector3.right * Time.deltaTime * rotationSpeed);
        }
    }
}
