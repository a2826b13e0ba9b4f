/*
 * Builds the scene in code on every construction: a flat ground whose top face is at y = 0, a bird
 * body with a child avatar, a camera chasing a point fixed to the bird, and a spinner on a shared
 * material. Run then steps the engine frame by frame through the static input state.
 */
using UnityEngine;

// The example's scene, built in code.
public class Scene
{
    public Collider ground;
    public BirdController bird;
    public GooshyCamera camera;
    public Material material = new();
    public int frame;

    public Scene()
    {
        // Engine state is static, so it is cleared first to keep components from an earlier scene
        // out of this one.
        Engine.Clear();
        ground = new GameObject().AddComponent<Collider>();
        ground.size = new Vector3(100, 1, 100);
        ground.transform.position = new Vector3(0, -0.5f, 0);

        GameObject body = new();
        body.transform.position = new Vector3(0, 3, 0);
        body.AddComponent<CharacterController>();
        bird = body.AddComponent<BirdController>();
        bird.speed = 5;
        bird.animator = body.AddComponent<Animator>();
        bird.avvy = new GameObject();
        bird.avvy.transform.SetParent(body.transform, false);

        GameObject target = new();
        target.transform.SetParent(body.transform, false);
        // Set after parenting, so the world point (0, 4, -3) is stored as the local offset (0, 1,
        // -3) from the body at (0, 3, 0).
        target.transform.position = new Vector3(0, 4, -3);
        camera = new GameObject().AddComponent<GooshyCamera>();
        camera.targetPoint = target.transform;
        camera.lookTarget = body.transform;
        camera.speed = 10;
        camera.maxDistance = 5;
        camera.gooshCurve = AnimationCurve.Linear(0, 0.2f, 1, 1);

        UVSpinner spinner = new GameObject().AddComponent<UVSpinner>();
        spinner.targetMaterial = material;
        spinner.speed = 2;
        spinner.amount = 0.1f;
    }

    // Frames of 1/60 s; a click on the first.
    public void Run(int frames, bool space = false, bool click = false, float mouseX = 0, float mouseY = 0)
    {
        Time.deltaTime = 1 / 60f;
        Input.axes["Mouse X"] = mouseX;
        Input.axes["Mouse Y"] = mouseY;
        // Space is reset on each call, so it is held only during the frames of a call that asks
        // for it.
        Input.keys.Remove("space");
        if (space) Input.keys.Add("space");
        if (click) Input.buttonsDown.Add(0);
        for (int i = 0; i < frames; i++, frame++)
        {
            Engine.RunFrame();
            Input.buttonsDown.Clear();
        }
    }
}
