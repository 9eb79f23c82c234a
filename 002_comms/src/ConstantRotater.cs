/*
 * Spins the object every frame by Delta Euler degrees per second.
 */
using UnityEngine;

public class ConstantRotater : MonoBehaviour
{
    public Vector3 Delta;

    void Update()
    {
        transform.Rotate(Delta * Time.deltaTime);
    }
}
