/*
 * Drifts and spins a decorative object: Start picks a random velocity between minDirection and
 * maxDirection on each axis, and Update moves and rotates it by frame time.
 */
using UnityEngine;

internal class ParralaxItem : MonoBehaviour
{
    public Vector3 minDirection;
    public Vector3 maxDirection;
    public Vector3 rotationAxis;
    public float rotationSpeed;
    Vector3 direction;
    void Start()
    {
        direction = new Vector3(Random.Range(minDirection.x, maxDirection.x), Random.Range(minDirection.y, maxDirection.y), Random.Range(minDirection.z, maxDirection.z));
    }

    // Update is called once per frame
    void Update()
    {
        transform.position += direction * Time.deltaTime;
        transform.Rotate(rotationAxis, rotationSpeed * Time.deltaTime);
    }
}
