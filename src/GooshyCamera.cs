/*
 * Moves the camera toward a target point at a speed taken from a curve of the normalized distance,
 * snapping when within one frame's step. It copies the target's rotation and then turns to face
 * the look target. For example, a gap of half maxDistance gives gooshCurve(0.5)·speed.
 */
using UnityEngine;

public class GooshyCamera : MonoBehaviour
{

    public Transform targetPoint;
    public Transform lookTarget;

    public float speed;
    public AnimationCurve gooshCurve;
    public float maxDistance;

    // Update is called once per frame
    void Update()
    {
        Vector3 difference = targetPoint.position - transform.position;
        float gooshSpeed = gooshCurve.Evaluate(Mathf.Clamp(difference.magnitude / maxDistance, 0.0f, 1.0f)) * speed;
        if (difference.magnitude < Time.deltaTime * gooshSpeed)
        {
            transform.position = targetPoint.position;
        }
        else
        {
            transform.position += difference.normalized * Time.deltaTime * gooshSpeed;
        }
        transform.rotation = targetPoint.rotation;
        transform.LookAt(lookTarget.position);
    }
}
