using UnityEngine;
using Xunit;

// The scene lives in static state.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

public class BirdTests
{
    Scene scene = new Scene();
    Transform bird => scene.bird.transform;

    bool On(string name) => scene.bird.animator.bools[name];

    [Fact]
    public void SpaceFliesForwardAtSpeed()
    {
        scene.Run(1, true);
        Assert.Equal(5 / 60f, bird.position.z, 4);
        Assert.True(On("Flying"));
    }
}
