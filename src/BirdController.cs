/*
 * Drives a mouse-steered bird through a four-state cycle: Standing, then Flying while space is
 * held, Slowing once it is released, and Landing when a walkable surface is found ahead, which
 * leads back to Standing. Update applies mouse look, runs the handler for the current mode, and
 * SetMode keeps the animator flags in step. A separate tracker object marks the landing spot and
 * is parented to the surface that was hit. While standing, the bird is moved by however far the
 * tracker has drifted, so it rides a moving surface.
 */
using UnityEngine;

public class BirdController : MonoBehaviour
{

    public Animator animator;
    public GameObject avvy;

    public float speed = 1.0f;

    float vertical;
    float horizontal;
    enum Mode
    {
        Standing,
        Flying,
        Slowing,
        Landing
    }
    Mode mode = Mode.Standing;

    Vector3 targetPosition;
    /// <summary>
    /// World rotation for the avvy while standing. It is captured at touchdown and stays identity
    /// until the first landing.
    /// </summary>
    Quaternion standingRotation = Quaternion.identity;

    /// <summary>
    /// Landing marker. It is parented to the hit collider so it follows that surface, and in
    /// Standing it also serves as last frame's position.
    /// </summary>
    GameObject tracker;

    public void Start()
    {
        DoMouse();
        tracker = new GameObject();
        tracker.transform.position = this.transform.position;
        SetMode(Mode.Standing);
    }

    public void DoMouse()
    {
        Cursor.lockState = CursorLockMode.Locked;
        Cursor.visible = false;
    }

    void SetMode(Mode mode)
    {
        this.mode = mode;
        // Slowing and Landing leave Flying set to true, so the animator keeps its flying state and
        // only the Coasting and Landing flags change.
        if (mode == Mode.Standing) animator.SetBool("Flying", false);
        if (mode == Mode.Flying) animator.SetBool("Flying", true);


        animator.SetBool("Coasting", mode == Mode.Slowing);
        animator.SetBool("Landing", mode == Mode.Landing);
    }

    void Update()
    {
        // Subtracting Mouse Y makes an upward mouse move pitch the nose up. Yaw is applied outside
        // the pitch, so it always turns about world up.
        vertical -= Input.GetAxis("Mouse Y");
        horizontal += Input.GetAxis("Mouse X");

        transform.rotation = Quaternion.AngleAxis(horizontal, Vector3.up) * Quaternion.AngleAxis(vertical, Vector3.right);
        // Space overrides every mode, including a landing in progress, and sends the bird back to
        // flight.
        if (Input.GetKey("space"))
        {
            SetMode(Mode.Flying);
            avvy.transform.localRotation = Quaternion.identity;
        }

        switch (mode)
        {
            case Mode.Flying:
                UpdateFlying();
                break;
            case Mode.Slowing:
                UpdateSlowing();
                break;
            case Mode.Landing:
                UpdateLanding();
                break;
            case Mode.Standing:
                UpdateStanding();
                break;
        }


        if (Input.GetMouseButtonDown(0))
        {
            DoMouse();
            if (mode == Mode.Standing) animator.SetTrigger("Scratch");
        }
    }

    void UpdateStanding()
    {
        // Moves the bird by the tracker's offset since last frame, then re-syncs the tracker. If
        // the surface has not moved, the offset is zero.
        GetComponent<CharacterController>().Move(tracker.transform.position - transform.position);
        tracker.transform.position = transform.position;
        avvy.transform.rotation = standingRotation;
    }

    void UpdateSlowing()
    {
        // Coasts forward at two thirds of flight speed until a landing point turns up.
        GetComponent<CharacterController>().Move(transform.forward * Time.deltaTime * speed / 1.5f);

        RaycastHit hit;
        //If we can land, set to landing mode
        if (FindPointNearest(transform.position + transform.forward * 1.0f, Vector3.one * 0.25f, transform.forward, out hit, transform.rotation, 10.0f, 2))
        {
            // Unity treats a destroyed object as null, for example when the surface the tracker
            // was parented to is removed, so the tracker is rebuilt here.
            if (tracker == null) tracker = new GameObject();
            tracker.transform.SetParent(hit.collider.gameObject.transform, true);
            tracker.transform.position = hit.point;
            SetMode(Mode.Landing);
            targetPosition = hit.point;
        }
    }

    void UpdateLanding()
    {
        Vector3 difference = tracker.transform.position - transform.position;
        // Snaps once the tracker is closer than one frame's step at full speed, even though
        // approach moves at half speed.
        if (difference.magnitude < speed * Time.deltaTime)
        {
            // Snaps to the point recorded when the landing spot was detected, not to the tracker's
            // current position.
            transform.position = targetPosition;
            // Flattens the avvy's facing onto the horizontal plane so the bird stands upright with
            // its current heading.
            standingRotation = Quaternion.FromToRotation(Vector3.forward, Vector3.ProjectOnPlane(avvy.transform.forward, Vector3.up));
            SetMode(Mode.Standing);
        }
        else
        {
            transform.position += difference.normalized * Time.deltaTime * speed / 2.0f;
        }
    }

    void UpdateFlying()
    {
        if (Input.GetKey("space"))
        {
            GetComponent<CharacterController>().Move(transform.TransformDirection(Vector3.forward) * speed * Time.deltaTime);
        }
        else
        {
            SetMode(Mode.Slowing);
        }
    }

    public bool FindPointNearest(Vector3 startPoint, Vector3 bounds, Vector3 direction, out RaycastHit hitInfo, Quaternion orientation, float maxDistance, int count = 1)
    {
        hitInfo = default(RaycastHit);
        RaycastHit hit;
        bool foundHit = false;
        // Starts below any possible dot product (−1), so the first acceptable hit always wins.
        float minAngle = -2.0f;

        // Casts a (2·count+1)² grid of boxes fanned around the direction. With count 2 and bounds
        // 0.25, that is 25 casts whose x/y offsets run from −0.5 to 0.5 before rotation.
        for (int x = -count; x <= count; x++)
        {
            for (int y = -count; y <= count; y++)
            {
                Vector3 dir = new Vector3(x * bounds.x, y * bounds.y, 1);
                dir = Quaternion.FromToRotation(Vector3.forward, direction) * dir;
                if (Physics.BoxCast(startPoint, bounds, dir, out hit, orientation, maxDistance))
                {
                    float dot = Vector3.Dot((hit.point - startPoint).normalized, direction);
                    //Check that we haven't hit a wall
                    if (Vector3.Dot(hit.normal, Vector3.up) > 0.4f && dot > minAngle)
                    {
                        // Keeps the accepted hit that lies most nearly along the requested
                        // direction.
                        minAngle = dot;
                        hitInfo = hit;
                        foundHit = true;
                    }
                }
            }
        }
        return foundHit;
    }
}
