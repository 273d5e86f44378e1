/*
 * Tests the particle program two ways. Whole-scene tests feed Leap hands and keys, then read back
 * particle positions, colours, wind audio and GUI indicators. Unit tests build the particle,
 * force, speed and indicator classes directly and step them with fixed time steps. Finger count
 * picks the behaviour: one fountains, two and four swirl rings, three gathers on a shape, and five
 * freezes and turns the container, while each count raises the matching wind source.
 * MidnightParticle keeps static settings such as spaceSize, alpha, disableMovement and the colour
 * offsets, so unit tests set the ones they rely on before stepping.
 */
using System;
using System.Linq;
using UnityEngine;
using Xunit;

/// <summary>
/// The particle program through the scene, and the rules under it.
/// </summary>
public class ParticleTests : SceneTest
{
	/// <summary>
	/// Mean velocity of the particles within radius of a point, along the direction away from it.
	/// </summary>
	private float MeanOutwardSpeed(Vector2 centre, float radius)
	{
		// Projects each velocity onto the unit vector from the centre, so a positive result means
		// moving away. The 0.01 floor avoids dividing by zero for a particle on the centre, and
		// Average throws if no particle lies within radius.
		return Particles.Select(p => new { offset = (Vector2)p.position - centre, p.velocity })
			.Where(p => p.offset.magnitude < radius)
			.Average(p => (p.offset.x * p.velocity.x + p.offset.y * p.velocity.y) / Math.Max(p.offset.magnitude, 0.01f));
	}

	[Fact]
	public void ParticlesFillTheSpaceDriftAndReachEveryEmitter()
	{
		Seconds(1f);
		Particle[] first = Particles;
		// Emitter 1 holds the same positions as Particles, so every emitter shows the one
		// simulation.
		Particle[] second = scene.particleEmitters[1].particles;
		Assert.Equal(6000, first.Length);
		Assert.Equal(first.Select(p => p.position), second.Select(p => p.position));
		// At 1920 x 1080 the spread is about 160 by 90, the same 16:9 shape; the portrait test
		// expects the two swapped.
		Assert.InRange(first.Max(p => p.position.x) - first.Min(p => p.position.x), 150f, 175f);
		Assert.InRange(first.Max(p => p.position.y) - first.Min(p => p.position.y), 80f, 105f);
		Assert.All(first, p => Assert.InRange(p.position.z, -15f, 15f));
		Assert.True(first.Average(p => p.color.a) > 0.05f);
		Assert.True(first.Average(p => p.velocity.magnitude) > 0f);
		// One more frame must move them, showing drift with no hand.
		Engine.Frame();
		Assert.NotEqual(first.Select(p => p.position), Particles.Select(p => p.position));
	}

	[Fact]
	public void DeviceOffGivesNoFingersAndOfTwoHandsTheLargerPalmXControls()
	{
		// A hand added straight to the device while it is not connected gives zero fingers.
		Leap.Device.AddHand(3, 0.5f, 0.5f);
		Seconds(0.5f);
		Assert.Equal(0, scene.fingersGUIIndicator.numberOfActiveFingers);
		Hand(2, 0.8f, 0.5f);
		Hand(4, 0.2f, 0.5f);
		// Removing the three-finger hand leaves a palm at x 0.8 with two fingers and one at 0.2
		// with four; the count is 2, so the larger x controls.
		Leap.Device.hands.RemoveAt(0);
		Seconds(0.5f);
		Assert.Equal(2, scene.fingersGUIIndicator.numberOfActiveFingers);
	}

	[Fact]
	public void OneFingerFountainsAroundTheHandWithWindZeroPannedByX()
	{
		Hand(1, 0.75f, 0.5f);
		Seconds(2f);
		// The fountain centre is checked at the hand's world point scaled by 1.1, and particles
		// within 15 of it move outward on average.
		Assert.True(MeanOutwardSpeed(HandWorld(0.75f, 0.5f) * 1.1f, 15f) > 1f);
		AudioSource[] winds = scene.windSoundsManager.windAudioSources;
		Assert.InRange(winds[0].volume, 0.45f, 0.5f);
		Assert.All(winds.Skip(1), w => Assert.True(w.volume < 0.01f));
		// A hand at x 0.75 pans wind 0 to about 0.37.
		Assert.InRange(winds[0].pan, 0.36f, 0.39f);
		Assert.InRange(winds[0].pitch, 0.46f, 0.5f);
	}

	[Fact]
	public void TwoFingersSwirlARingAroundTheHandWithWindOne()
	{
		Hand(2, 0.7f, 0.6f);
		Seconds(3f);
		// The ring is checked around the hand's world point scaled by 1.2.
		Assert.True(MeanDistance(HandWorld(0.7f, 0.6f) * 1.2f) < 15f);
		Assert.InRange(scene.windSoundsManager.windAudioSources[1].volume, 0.45f, 0.5f);
		Assert.True(scene.windSoundsManager.windAudioSources[0].volume < 0.01f);
	}

	[Fact]
	public void ThreeFingersGatherTheParticlesOnAShapeAtTheHandWithWindTwo()
	{
		Hand(3, 0.7f, 0.6f);
		Seconds(3f);
		// Gathering brings the particles within 5 of the unscaled hand point, closer than the
		// rings.
		Assert.True(MeanDistance(HandWorld(0.7f, 0.6f)) < 5f);
		Assert.InRange(scene.windSoundsManager.windAudioSources[2].volume, 0.45f, 0.5f);
	}

	[Fact]
	public void FourFingersSwirlADoubleRingWithWindThree()
	{
		Hand(4, 0.7f, 0.6f);
		Seconds(3f);
		Assert.True(MeanDistance(HandWorld(0.7f, 0.6f) * 1.2f) < 15f);
		Assert.InRange(scene.windSoundsManager.windAudioSources[3].volume, 0.45f, 0.5f);
	}

	[Fact]
	public void AnOpenHandFreezesAndTurnsTheSceneWhichEasesBackAfterwards()
	{
		Hand(5, 0.5f, 0.5f);
		Seconds(1f);
		Vector3[] frozen = Particles.Select(p => p.position).ToArray();
		Leap.Device.hands.Clear();
		// Replacing the open hand with one given two more arguments turns the container, while
		// positions stay exactly frozen.
		Hand(5, 0.5f, 0.5f, 20f, 10f);
		Seconds(1f);
		Assert.Equal(frozen, Particles.Select(p => p.position));
		Quaternion turned = scene.particleSystemContainer.rotation;
		Assert.True(Math.Abs(turned.y) > 0.3f && Math.Abs(turned.x) > 0.3f);
		Leap.Device.hands.Clear();
		// With no hand for 4 s, the rotation eases back to near identity and the particles move
		// again.
		Seconds(4f);
		Quaternion back = scene.particleSystemContainer.rotation;
		Assert.True(Math.Abs(back.x) < 0.02f && Math.Abs(back.y) < 0.02f);
		Assert.NotEqual(frozen, Particles.Select(p => p.position));
	}

	[Fact]
	public void ASpeedKeySetsTheSpeedItsIndicatorAndTheLowPass()
	{
		Seconds(0.1f);
		// X selects speed element 0, and the low-pass cutoff settles near 11800 Hz.
		Key(KeyCode.X);
		Seconds(2f);
		Assert.Equal(0, scene.infoGUI.speedGUIIndicator.selectedElementIdx);
		Assert.InRange(scene.lowPassFilter.cutoffFrequency, 11790f, 11810f);
	}

	[Fact]
	public void AColourKeyEasesTheParticleColoursToItsScheme()
	{
		Seconds(0.1f);
		// Before the key the colours are not grey: green and blue differ by over 0.03 on average.
		Assert.True(Particles.Average(p => Math.Abs(p.color.g - p.color.b)) > 0.03f);
		Key(KeyCode.S);
		Seconds(4f);
		Assert.Equal(0, scene.infoGUI.colorGUIIndicator.selectedElementIdx);
		// After 4 s, scheme 0 leaves every particle grey, with r, g and b within 0.01 of each
		// other.
		Assert.All(Particles, p => Assert.True(Math.Abs(p.color.r - p.color.b) < 0.01f && Math.Abs(p.color.g - p.color.b) < 0.01f));
	}

	[Fact]
	public void AVariantKeyChangesTheEffectAndItsIndicator()
	{
		Hand(3, 0.5f, 0.5f);
		Seconds(3f);
		// Three fingers flatten the shape to z under 2; variant 0 from W gives it depth above 4.
		Assert.True(Particles.Max(p => p.position.z) < 2f);
		Key(KeyCode.W);
		Seconds(3f);
		Assert.Equal(0, scene.infoGUI.alternativeGUIIndicator.selectedElementIdx);
		Assert.True(Particles.Max(p => p.position.z) > 4f);
	}

	[Fact]
	public void SixGlowPlanesAreDrawnEachRepaintGrowingAndDimming()
	{
		Engine.Frame();
		Draw[] planes = Engine.draws.Where(d => d.texture == "midnightEffectRenderTexture").ToArray();
		Assert.Equal(6, planes.Length);
		for (int i = 1; i < planes.Length; i++)
		{
			// Each later plane is wider and less red than the one before.
			Assert.True(planes[i].rect.width > planes[i - 1].rect.width && planes[i].color.r < planes[i - 1].color.r);
		}
	}

	[Fact]
	public void TheFingerIndicatorLightsOneElementAFinger()
	{
		Hand(3, 0.5f, 0.5f);
		Seconds(7f);
		// Width 49 picks the five finger elements out of the fingerIndicator draws; with three
		// fingers the first three are lit above 0.4 and the rest stay under 0.1.
		float[] alphas = Engine.draws.Where(d => d.texture == "fingerIndicator" && d.rect.width == 49f).Select(d => d.color.a).ToArray();
		Assert.Equal(5, alphas.Length);
		Assert.All(alphas.Take(3), a => Assert.True(a > 0.4f));
		Assert.All(alphas.Skip(3), a => Assert.True(a < 0.1f));
	}

	[Fact]
	public void RotateTurnsItsObjectAboutItsAxisAtItsSpeed()
	{
		Seconds(1f);
		// A quaternion's z is sin(θ/2) for a turn θ about z, so sin 15° after one second means 30
		// degrees a second.
		Assert.Equal(Mathf.Sin(15f * Mathf.PI / 180f), scene.rotating.rotation.z, 3);
	}

	[Fact]
	public void SphereAndGravityPullTheParticlesTheyAreGiven()
	{
		// These statics are shared by all particles and tests, so they are set before any particle
		// is built.
		MidnightParticle.disableMovement = false;
		MidnightParticle.spaceSize = new Vector3(160f, 90f, 10f);
		// A 20 by 15 grid, 4 apart, spanning x -40 to 36 and y -30 to 26; the gravity set copies
		// the same start points.
		MidnightParticle[] forSphere = Enumerable.Range(0, 300).Select(i => new MidnightParticle { pos = new Vector3(i % 20 * 4f - 40f, i / 20 * 4f - 30f, 0f) }).ToArray();
		MidnightParticle[] forGravity = Enumerable.Range(0, 300).Select(i => new MidnightParticle { pos = forSphere[i].pos }).ToArray();
		ParticlesSphere sphere = new ParticlesSphere(forSphere) { enabled = true };
		ParticlesGravity gravity = new ParticlesGravity(forGravity) { enabled = true };
		Vector3 centre = new Vector3(20f, 5f, 0f);
		// 200 steps of 0.02 s simulate 4 s; the sphere of radius 10 ends with a mean distance
		// under 12, and gravity toward the single point ends under 20.
		for (int step = 0; step < 200; step++)
		{
			sphere.FixedUpdate(0.02f, centre, 10f);
			gravity.FixedUpdate(0.02f, centre, new Vector3[] { centre }, 1);
			foreach (MidnightParticle particle in forSphere.Concat(forGravity))
			{
				particle.FixedUpdate(0.02f);
			}
		}
		Assert.True(forSphere.Average(p => (p.pos - centre).magnitude) < 12f);
		Assert.True(forGravity.Average(p => (p.pos - centre).magnitude) < 20f);
	}

	[Fact]
	public void PortraitScreenSpreadsTheParticlesOver90By160()
	{
		// The engine is reset and a new scene built, so the portrait screen size is in place when
		// it starts.
		Engine.Reset();
		Screen.width = 1080;
		Screen.height = 1920;
		scene = new Scene();
		Seconds(1f);
		Assert.InRange(Particles.Max(p => p.position.x) - Particles.Min(p => p.position.x), 80f, 105f);
		Assert.InRange(Particles.Max(p => p.position.y) - Particles.Min(p => p.position.y), 150f, 175f);
	}

	[Fact]
	public void SpeedFreezesBelowOneHundredthAndComesBackOnUnfreeze()
	{
		SpeedMultiplicator speed = new SpeedMultiplicator();
		speed.Freeze();
		while (speed.multiplicator > 0.005f)
		{
			// isFrozen must change exactly when the eased multiplier drops under 0.01.
			Assert.Equal(speed.multiplicator < 0.01f, speed.isFrozen);
			speed.FixedUpdate(0.02f);
		}
		Assert.True(speed.isFrozen);
		speed.UnFreeze();
		// After UnFreeze, a new target of 1.04 is reached within 100 steps, or 2 s.
		speed.destMultiplicator = 1.04f;
		for (int i = 0; i < 100; i++)
		{
			speed.FixedUpdate(0.02f);
		}
		Assert.Equal(1.04f, speed.multiplicator, 2);
	}

	[Fact]
	public void ColourOffsetsClampSaturationAndValue()
	{
		MidnightParticle.spaceSize = new Vector3(160f, 90f, 10f);
		MidnightParticle.alpha = 1f;
		MidnightParticle.hueOffset = 180f;
		MidnightParticle.saturationOffset = -10f;
		MidnightParticle.valueOffset = 5f;
		MidnightParticle particle = new MidnightParticle();
		particle.FixedUpdate(0.02f);
		// Saturation -10 clamps to 0 and value 5 to 1, giving white whatever the hue.
		Assert.Equal(new[] { 1f, 1f, 1f }, new[] { particle.color.r, particle.color.g, particle.color.b });
		MidnightParticle.saturationOffset = 10f;
		MidnightParticle.valueOffset = -10f;
		particle.FixedUpdate(0.02f);
		// Value -10 clamps to 0, giving black.
		Assert.Equal(new[] { 0f, 0f, 0f }, new[] { particle.color.r, particle.color.g, particle.color.b });
	}

	[Fact]
	public void BoundsWrapBeyondADepthMarginAndSpringBackInZ()
	{
		MidnightParticle[] particles = new[] { new Vector3(55f, 0f, 10f), new Vector3(53.9f, -26f, 10f), new Vector3(0f, 0f, 12f) }
			.Select(p => new MidnightParticle { pos = p }).ToArray();
		// With space 100 by 50 by 10, x 55 ends at -53, moved by 108; the particle at 53.9, -26 is
		// left as it was; and z 12, beyond the depth of 10, gets a z velocity of -4 in one 0.1 s
		// step.
		new ParticlesBounds(particles, new Vector3(100f, 50f, 10f)) { enabled = true }.FixedUpdate(0.1f);
		Assert.Equal(-53f, particles[0].pos.x, 4);
		Assert.Equal(new Vector3(53.9f, -26f, 10f), particles[1].pos);
		Assert.Equal(-4f, particles[2].velocity.z, 4);
	}

	[Fact]
	public void SelectIndicatorLightsTheFirstSelectionAndClampsTheSelection()
	{
		SelectGUIIndicator indicator = new SelectGUIIndicator(3, new Vector2(0f, 0f), scene.fingersGUIIndicator.texture);
		indicator.selectedElementIdx = 0;
		indicator.alpha = 1f;
		for (int i = 0; i < 120; i++)
		{
			indicator.Update();
		}
		indicator.OnGUI();
		// OnGUI draws the elements in order, so draws 0 and 1 are the first two; after 120 updates
		// the selected one is lit and the next is dim.
		Assert.True(Engine.draws[0].color.a > 0.4f && Engine.draws[1].color.a < 0.1f);
		indicator.selectedElementIdx = 5;
		// With three elements, setting 5 clamps to 2 and setting -1 clamps to 0.
		Assert.Equal(2, indicator.selectedElementIdx);
		indicator.selectedElementIdx = -1;
		Assert.Equal(0, indicator.selectedElementIdx);
	}
}
