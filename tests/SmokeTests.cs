using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

public class SmokeTests
{
	[Fact]
	public void SceneRuns()
	{
		Engine.Reset();
		Scene scene = new Scene();
		Engine.Frames(10);
		Assert.Equal(6000, scene.particleEmitters[0].particles.Length);
	}
}
