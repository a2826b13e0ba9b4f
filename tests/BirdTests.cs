/*
 * Each test builds a fresh scene, drives it with Scene.Run and then reads transforms, animator
 * flags, cursor state or the material offset. Land pitches down for one frame while holding space,
 * then runs ten seconds of frames, so the assertions that follow it find the bird standing.
 */
using UnityEngine;
using Xunit;

// The scene lives in static state.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

public class BirdTests
{
    /// <summary>
    /// Built once per test, because xUnit makes a new class instance for each test, and the Scene
    /// constructor clears the engine.
    /// </summary>
    Scene scene = new Scene();
    Transform bird => scene.bird.transform;
    Animator animator => scene.bird.animator;

    bool On(string name) => animator.bools[name];

    bool Find(out RaycastHit hit) => scene.bird.FindPointNearest(new Vector3(0, 2, 0), Vector3.one * 0.25f, Vector3.forward, out hit, Quaternion.identity, 10, 2);

    void Land()
    {
        scene.Run(1, true, mouseY: -30);
        scene.Run(600);
    }

    [Fact]
    public void MouseYawsRightPitchesUpAndLocksCursor()
    {
        scene.Run(1, mouseX: 30, mouseY: 20);
        Assert.Equal(0.47f, bird.forward.x, 2);
        Assert.Equal(0.34f, bird.forward.y, 2);
        Assert.Equal(CursorLockMode.Locked, Cursor.lockState);
        Assert.False(Cursor.visible);
    }

    [Fact]
    public void SpaceFliesForwardAtSpeed()
    {
        scene.Run(1, true);
        Assert.Equal(5 / 60f, bird.position.z, 4);
        Assert.True(On("Flying"));
    }

    [Fact]
    public void ReleaseGlidesOverWalls()
    {
        bird.position = new Vector3(0, 100, 0);
        scene.Run(1, true);
        scene.Run(2);
        Assert.Equal((5 + 5 / 1.5f) / 60, bird.position.z, 4);
        Assert.True(On("Coasting"));
        // The ground becomes a wall spanning z 4.5 to 5.5 and y -4.5 to 4.5, lying across the path
        // forward from (0, 2, 0).
        scene.ground.size = new Vector3(9, 9, 1);
        scene.ground.transform.position = new Vector3(0, 0, 5);
        Assert.False(Find(out RaycastHit hit));
        Assert.Null(hit.collider);
    }

    [Fact]
    public void GlideLandsOnTheFloorMostAlongItsWay()
    {
        scene.Run(1, true, mouseY: -30);
        scene.Run(2);
        Assert.True(On("Landing"));
        scene.Run(1, true);
        Assert.True(On("Flying") && !On("Landing"));
        scene.Run(2);
        while (On("Landing")) scene.Run(1);
        Assert.Equal(0, bird.position.y);
        Assert.False(On("Flying") || On("Coasting") || On("Landing"));
        // A near floor, and the ground further on.
        Collider near = new GameObject().AddComponent<Collider>();
        // The near box spans y 0 to 1 and z 1.5 to 2.5, so the expected hit at (0, 0, 7) lies on
        // the ground's top face beyond it rather than on this box.
        near.transform.position = new Vector3(0, 0.5f, 2);
        Assert.True(Find(out RaycastHit hit));
        Assert.Equal(new Vector3(0, 0, 7), hit.point);
    }

    [Fact]
    public void StandingBirdRidesItsSurface()
    {
        scene.Run(1);
        Assert.Equal(Quaternion.identity, scene.bird.avvy.transform.rotation);
        Land();
        Vector3 stood = bird.position;
        scene.ground.transform.position += new Vector3(1, 2, 0);
        scene.Run(1);
        Assert.Equal(stood + new Vector3(1, 2, 0), bird.position);
    }

    [Fact]
    public void ClickScratchesOnlyWhileStanding()
    {
        scene.Run(1, true, true);
        Assert.Empty(animator.triggers);
        Land();
        // Unlocked by hand, so the assertion below shows that the click's frame locks the cursor
        // again.
        Cursor.lockState = CursorLockMode.None;
        scene.Run(1, click: true);
        Assert.Contains("Scratch", animator.triggers);
        Assert.Equal(CursorLockMode.Locked, Cursor.lockState);
    }

    [Fact]
    public void CameraStepsByCurveSnapsAndLooks()
    {
        Transform camera = scene.camera.transform;
        camera.position = new Vector3(0, 4, -0.5f);
        scene.Run(1);
        // The target is 2.5 away, half of maxDistance 5, where the curve gives 0.6; 0.6 × speed 10
        // × 1/60 s matches the expected 0.1 step.
        Assert.Equal(-0.6f, camera.position.z, 4);
        scene.Run(200);
        Assert.Equal(scene.camera.targetPoint.position, camera.position);
        // Seen from the target point 1 above and 3 behind the body, the direction (0, -1, 3) has y
        // = -1/√10 ≈ -0.316.
        Assert.Equal(-0.316f, camera.forward.y, 3);
    }

    [Fact]
    public void SpinnerTurnsAQuarterCircleInAQuarterSecond()
    {
        scene.Run(15);
        Assert.Equal(0, scene.material.mainTextureOffset.x, 4);
        Assert.Equal(0.1f, scene.material.mainTextureOffset.y, 4);
    }
}
