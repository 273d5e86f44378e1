/*
 * Runs the particle scene. Start sizes the space to the screen, creates the particles and the
 * effect objects that share them. FixedUpdate reads the hand's finger count to choose the wind
 * sound and the active effect, eases the color offsets and the speed, then steps the particles
 * with time scaled by speed. Update handles the info panel and the preset keys. LateUpdate blends
 * the previous and current step states into the legacy emitters, and OnGUI draws the glow.
 * calcTime and fixedUpdatesCanBegin link the fixed steps to the rendered frames.
 */
using UnityEngine;


public class ParticleEngine : MonoBehaviour
{
	/// <summary>
	/// Count of glow texture draws per repaint in OnGUI.
	/// </summary>
	private const int kNumberOfMidnightEffectPlanes = 6;
	private const float kMinSpaceSize = 90f;
	/// <summary>
	/// Seconds the device must stay connected before the start info may show.
	/// </summary>
	private const float kCanShowStartInfoTime = 3f;
	
	/// <summary>
	/// Each emitter emits this many particles, and LateUpdate indexes midnightParticles by emitter
	/// 0's particles, so the two counts must match.
	/// </summary>
	public int numberOfParticles = 6000;
	public float glowMaxIntensity = 0.45f;
	public float glowFirstStep = 0.35f;
	public float glowGrow = 1.08f;
	public float particleSize = 1.5f;
	
	
	public Camera mainCamera;
	public RenderTexture midnightEffectRenderTexture;
	public Material midnightEffectMaterial;
	public ParticleEmitter[] particleEmitters;
	public Transform particleSystemContainer;
	public FingersGUIIndicator fingersGUIIndicator;
	public InfoGUI infoGUI;
	
	private Vector3 spaceSize;
	private MidnightParticle[] midnightParticles;
	/// <summary>
	/// Gains frame time in Update and loses one fixed step per FixedUpdate; the remainder over
	/// fixedDeltaTime is the render interpolation factor.
	/// </summary>
	private float calcTime;
	/// <summary>
	/// Set in LateUpdate and cleared by the next FixedUpdate, so the previous state is captured
	/// once, before the first fixed step after each frame.
	/// </summary>
	private bool fixedUpdatesCanBegin;
	
	private ParticlesBrownMovement particlesBrownMovement;
	private ParticlesBounds particlesBounds;
	private ParticlesFountain particlesFountain;
	private ParticlesRing particlesRing;
	private ParticlesRing2 particlesRing2;
	private ParticlesObjects particlesObjects;
	private SpaceControlEffect spaceControlEffect;
	private LeapFingersManager leapFingersManager;
	private	SpeedMultiplicator speedMultiplicator;
	
	private FlexValue hueOffset;
	private FlexValue saturationOffset;
	private FlexValue valueOffset;
	
	/// <summary>
	/// Preset indices 0 to 3, chosen by keys and shown in the GUI indicators; all start at 2.
	/// </summary>
	private int alternativeStateNum;
	private int colorStateNum;
	private int speedStateNum;
	
	/// <summary>
	/// Holds the last step's finger count so a change can trigger the effect sound.
	/// </summary>
	private int previousNumberOfControllingHandFingers;
	
	private float canShowStartInfoTimer;

	
	private void Start()
	{
		alternativeStateNum = 2;
		colorStateNum = 2;
		speedStateNum = 2;
		
		// The shorter screen side gets 90 units and the longer one scales by the aspect ratio; for
		// 1920x1080 this gives 160 x 90 x 10.
		if(Screen.width > Screen.height)
		{
			spaceSize = new Vector3(kMinSpaceSize*Screen.width/Screen.height, kMinSpaceSize, 10f);
		}
		else
		{
			spaceSize = new Vector3(kMinSpaceSize, kMinSpaceSize*Screen.height/Screen.width, 10f);
		}
		
		// Emitters do not emit continuously; each gets one burst of numberOfParticles at a fixed
		// size.
		for(int i=0; i<particleEmitters.Length; i++)
		{
			particleEmitters[i].emit = false;
			particleEmitters[i].maxSize = particleSize;
			particleEmitters[i].minSize = particleSize;
			particleEmitters[i].Emit(numberOfParticles);
		}
		
		midnightParticles = new MidnightParticle[numberOfParticles];
		
		// Must be set before any particle step, because the color formula divides by spaceSize.z.
		MidnightParticle.spaceSize = spaceSize;
		
		for(int i=0; i<midnightParticles.Length; i++)
		{
			midnightParticles[i] = new MidnightParticle();
			
			midnightParticles[i].pos = new Vector3(Random.Range(-spaceSize.x*0.5f, spaceSize.x*0.5f), Random.Range(-spaceSize.y*0.5f, spaceSize.y*0.5f), Random.Range(-spaceSize.z*0.5f, spaceSize.z*0.5f));
		}
		
		// Every effect receives the same array, so all of them push on the same particles.
		particlesBrownMovement = new ParticlesBrownMovement(midnightParticles);
		particlesBounds = new ParticlesBounds(midnightParticles, spaceSize);
		particlesFountain = new ParticlesFountain(midnightParticles, spaceSize);
		particlesRing = new ParticlesRing(midnightParticles);
		particlesRing2 = new ParticlesRing2(midnightParticles);
		particlesObjects = new ParticlesObjects(midnightParticles);
		spaceControlEffect = new SpaceControlEffect();
		speedMultiplicator = new SpeedMultiplicator();
		
		hueOffset = new FlexValue(2f);
		saturationOffset = new FlexValue(2f);
		valueOffset = new FlexValue(2f);

		leapFingersManager = new LeapFingersManager();
		leapFingersManager.mainCamera = mainCamera;
		
		calcTime = Time.fixedDeltaTime;
	}
	
	
	private void FixedUpdate()
	{
		if(fixedUpdatesCanBegin)
		{
			fixedUpdatesCanBegin = false;
			
			for(int i=0; i<midnightParticles.Length; i++)
			{
				// Captures the state at the start of this frame's fixed steps for interpolation.
				midnightParticles[i].UpdatePrevState();
			}
			
			spaceControlEffect.UpdatePrevState();
		}
		
		// Particles fade in as the intro fades out.
		MidnightParticle.alpha = 1f - infoGUI.introAlpha;
		
		leapFingersManager.FixedUpdate(Time.fixedDeltaTime);
		
		if(previousNumberOfControllingHandFingers != leapFingersManager.numberOfControllingHandFingers)
		{
			AudioManager.instance.playEffect();
		}

		// With 1 to 4 fingers, wind source count-1 plays. Pan is (x-0.5)*1.5, from -0.75 to 0.75.
		// Pitch is 1 times the speed at the screen center and 0.2 at the edges. Brownian movement
		// is off for 3 and 4 fingers. With 0 or 5+ fingers, source 0 plays quietly, centered, at
		// pitch 0.5.
		switch(leapFingersManager.numberOfControllingHandFingers)
		{
		case 1:
			WindSoundsManager.instance.SetActiveWindVolumePanAndPitch(0, 1f, (leapFingersManager.controllingHandFingersCenterScreenPos.x - 0.5f)*1.5f, ((1f-Mathf.Abs(leapFingersManager.controllingHandFingersCenterScreenPos.x-0.5f)*2)*0.8f+0.2f)*speedMultiplicator.multiplicator);
			particlesBrownMovement.enabled = true;
			particlesBounds.enabled = true;
			break;
		case 2:
			WindSoundsManager.instance.SetActiveWindVolumePanAndPitch(1, 1f, (leapFingersManager.controllingHandFingersCenterScreenPos.x - 0.5f)*1.5f, ((1f-Mathf.Abs(leapFingersManager.controllingHandFingersCenterScreenPos.x-0.5f)*2)*0.8f+0.2f)*speedMultiplicator.multiplicator);
			particlesBrownMovement.enabled = true;
			particlesBounds.enabled = true;
			break;
		case 3:
			WindSoundsManager.instance.SetActiveWindVolumePanAndPitch(2, 1f, (leapFingersManager.controllingHandFingersCenterScreenPos.x - 0.5f)*1.5f, ((1f-Mathf.Abs(leapFingersManager.controllingHandFingersCenterScreenPos.x-0.5f)*2)*0.8f+0.2f)*speedMultiplicator.multiplicator);
			particlesBrownMovement.enabled = false;
			particlesBounds.enabled = true;
			break;
		case 4:
			WindSoundsManager.instance.SetActiveWindVolumePanAndPitch(3, 1f, (leapFingersManager.controllingHandFingersCenterScreenPos.x - 0.5f)*1.5f, ((1f-Mathf.Abs(leapFingersManager.controllingHandFingersCenterScreenPos.x-0.5f)*2)*0.8f+0.2f)*speedMultiplicator.multiplicator);
			particlesBounds.enabled = true;
			particlesBrownMovement.enabled = false;
			break;
		default:
			WindSoundsManager.instance.SetActiveWindVolumePanAndPitch(0, 0.4f, 0f, 0.5f);
			particlesBrownMovement.setExtraSpeed(false);
			particlesBrownMovement.enabled = true;
			particlesBounds.enabled = true;
			break;
		}
		previousNumberOfControllingHandFingers = leapFingersManager.numberOfControllingHandFingers;
		
		
		
		// Five or more fingers rotate the space and ease the speed to zero.
		if(leapFingersManager.numberOfControllingHandFingers >= 5)
		{
			spaceControlEffect.StartRotation();
			speedMultiplicator.Freeze();
		}
		else
		{
			spaceControlEffect.StopRotation();
			speedMultiplicator.UnFreeze();
		}
		// The Vector2 converts implicitly to a Vector3 with z zero; yaw drives x and negated pitch
		// drives y.
		spaceControlEffect.FixedUpdate(Time.fixedDeltaTime, new Vector2(leapFingersManager.controllingHandFingersDirectionYaw, -leapFingersManager.controllingHandFingersDirectionPitch));
		
		
		hueOffset.FixedUpdate(Time.fixedDeltaTime);
		saturationOffset.FixedUpdate(Time.fixedDeltaTime);
		valueOffset.FixedUpdate(Time.fixedDeltaTime);
		// Offsets are pushed into the particle statics before the particle loop below reads them.
		MidnightParticle.hueOffset = hueOffset.actualValue;
		MidnightParticle.saturationOffset = saturationOffset.actualValue;
		MidnightParticle.valueOffset = valueOffset.actualValue;
		
		
		float dT = Time.fixedDeltaTime;
		speedMultiplicator.FixedUpdate(dT);
		
		// Scaled step: every particle motion and effect slows with the multiplier.
		float dMT = dT * speedMultiplicator.multiplicator;

		// Cutoff frequency: 25000 at the default 0.8, 11800 at 0.32, 3000 when frozen.
		AudioManager.instance.lowPassFrequency = speedMultiplicator.multiplicator / SpeedMultiplicator.kDefaultSpeedMultiplicator * 22000f + 3000f;
		// Volume is 0.6 with the info hidden and 0.3 at full info alpha.
		AudioManager.instance.volume = (1f - infoGUI.alpha*0.5f)*0.6f;
		
		
		// While frozen, particles keep their position but still recompute color and length.
		MidnightParticle.disableMovement = speedMultiplicator.isFrozen;
		
		for(int i=0; i<midnightParticles.Length; i++)
		{
			midnightParticles[i].FixedUpdate(dMT);
		}
		
		
		// Effects are skipped while frozen. Each one is stepped every time and enabled by finger
		// count: 1 fountain, 2 ring, 3 objects, 4 ring2. Bounds run last.
		if(!speedMultiplicator.isFrozen)
		{
			particlesBrownMovement.FixedUpdate(dMT);
		
			particlesRing.enabled = leapFingersManager.numberOfControllingHandFingers == 2;
			particlesRing.FixedUpdate(dMT, leapFingersManager.controllingHandFingersCenterWorldPos, leapFingersManager.controllingHandFingersWorldSize, alternativeStateNum);
		
			particlesFountain.enabled = leapFingersManager.numberOfControllingHandFingers == 1;
			particlesFountain.FixedUpdate(dMT, leapFingersManager.controllingHandFingersCenterWorldPos, alternativeStateNum);
			
			particlesObjects.enabled = leapFingersManager.numberOfControllingHandFingers == 3;
			particlesObjects.FixedUpdate(dMT, leapFingersManager.controllingHandFingersCenterWorldPos, leapFingersManager.controllingHandFingersWorldSize, alternativeStateNum);
			
			particlesRing2.enabled = leapFingersManager.numberOfControllingHandFingers == 4;
			particlesRing2.FixedUpdate(dMT, leapFingersManager.controllingHandFingersCenterWorldPos, leapFingersManager.controllingHandFingersWorldSize, alternativeStateNum);
			
			particlesBounds.FixedUpdate(dMT);
		}
		
		calcTime -= Time.fixedDeltaTime;
	}
	
	
	private void Update()
	{
		calcTime += Time.deltaTime;
		
		fingersGUIIndicator.numberOfActiveFingers = leapFingersManager.numberOfControllingHandFingers;
		
		if(!leapFingersManager.deviceIsConnected)
		{
			infoGUI.showInfoDisconnected();
			canShowStartInfoTimer = 0f;
		}
		else
		{
			// The start info shows once the device has been connected for a while with no hand.
			canShowStartInfoTimer += Time.deltaTime;
			// The start info appears after 3 connected seconds, and only while no hand fingers are
			// present.
			if(canShowStartInfoTimer > kCanShowStartInfoTime && leapFingersManager.numberOfControllingHandFingers == 0)
			{
				infoGUI.showInfoStart();
			}
			else
			{
				infoGUI.hideInfo();
			}
		}
		
		// X, C, V and B set speed targets 0.32 to 1.04 and indices 0 to 3; the else-if chain
		// applies at most one per frame.
		if(Input.GetKeyDown(KeyCode.X))
		{
			speedMultiplicator.destMultiplicator = 0.32f;
			speedStateNum = 0;
		}
		else if(Input.GetKeyDown(KeyCode.C))
		{
			speedMultiplicator.destMultiplicator = 0.56f;
			speedStateNum = 1;
		}
		else if(Input.GetKeyDown(KeyCode.V))
		{
			speedMultiplicator.destMultiplicator = 0.8f;
			speedStateNum = 2;
		}
		else if(Input.GetKeyDown(KeyCode.B))
		{
			speedMultiplicator.destMultiplicator = 1.04f;
			speedStateNum = 3;
		}
		
		// Color presets: F returns to zero offsets; D's saturation of -10 clamps particles to
		// gray; hue offsets wrap at 360.
		if(Input.GetKeyDown(KeyCode.G))
		{
			colorStateNum = 3;
			hueOffset.destValue = 180f;
			saturationOffset.destValue = 1f;
			valueOffset.destValue = 0f;
		}
		else if(Input.GetKeyDown(KeyCode.F))
		{
			colorStateNum = 2;
			hueOffset.destValue = 0f;
			saturationOffset.destValue = 0f;
			valueOffset.destValue = 0f;
		}
		else if(Input.GetKeyDown(KeyCode.D))
		{
			colorStateNum = 1;
			hueOffset.destValue = 180f;
			saturationOffset.destValue = -10f;
			valueOffset.destValue = -0.21f;
		}
		else if(Input.GetKeyDown(KeyCode.S))
		{
			colorStateNum = 0;
			hueOffset.destValue = 270f;
			saturationOffset.destValue = -1.5f;
			valueOffset.destValue = -0.5f;
		}
		
		// W to T select the alternative index that the effects receive.
		if(Input.GetKeyDown(KeyCode.W))
		{
			alternativeStateNum = 0;
		}
		else if(Input.GetKeyDown(KeyCode.E))
		{
			alternativeStateNum = 1;
		}
		else if(Input.GetKeyDown(KeyCode.R))
		{
			alternativeStateNum = 2;
		}
		else if(Input.GetKeyDown(KeyCode.T))
		{
			alternativeStateNum = 3;
		}
		
		infoGUI.speedGUIIndicator.selectedElementIdx = speedStateNum;
		infoGUI.colorGUIIndicator.selectedElementIdx = colorStateNum;
		infoGUI.alternativeGUIIndicator.selectedElementIdx = alternativeStateNum;
	}
	
	
	private void LateUpdate()
	{
		fixedUpdatesCanBegin = true;
		
		// For example, 0.01 s left over with a 0.02 s step gives 0.5, halfway between the previous
		// and current states.
		float interpolationFactor = calcTime / Time.fixedDeltaTime;
		
		Vector2 rot = spaceControlEffect.GetInterpolatedRot(interpolationFactor);
		// Rotation units map to degrees: 16 per unit of y on the X axis and 12 per unit of x on
		// the Y axis.
		particleSystemContainer.transform.rotation = Quaternion.Euler(new Vector3(-rot.y*16f, rot.x*12f, 0f));
		
		// One array is filled from emitter 0 and then assigned to every emitter, so all emitters
		// show the same positions and colors.
		Particle[] particles = particleEmitters[0].particles;
		for(int i=0; i<particles.Length; i++)
		{
			particles[i].position = midnightParticles[i].GetInterpolatedPos(interpolationFactor);
			particles[i].velocity = midnightParticles[i].GetDrawableVelocity(interpolationFactor);
			particles[i].color = midnightParticles[i].color;
		}
		
		for(int i=0; i<particleEmitters.Length; i++)
		{
			particleEmitters[i].particles = particles;
		}
	}
	
	
	private void OnGUI()
	{
		// Glow by geometry offset
		if(Event.current.type.Equals(EventType.Repaint))
		{
			Rect rect = new Rect(Screen.width*0.5f-Screen.height, 0f, Screen.height*2f, Screen.height);
			Rect rectUV = new Rect(0f, 0f, 1f, 1f);
			float curColorIntensity = glowMaxIntensity;
			// Default step is (0.45-0.35)/7, about 0.0143. Draw intensities run 0.45, then 0.10
			// after the first big drop, then fall by the step. Each rect grows by 1.08 and is
			// re-centered.
			float colorIntensityStep = (curColorIntensity-glowFirstStep) / (kNumberOfMidnightEffectPlanes+1);
			
			for(int i=0; i<kNumberOfMidnightEffectPlanes; i++)
			{
				Graphics.DrawTexture(rect, midnightEffectRenderTexture, rectUV, 0, 0, 0, 0, new Color(curColorIntensity, curColorIntensity, curColorIntensity, 1f), midnightEffectMaterial);
				
				rect.width *= glowGrow;
				rect.height *= glowGrow;
				rect.x = Screen.width*0.5f-rect.width*0.5f;
				rect.y = Screen.height*0.5f-rect.height*0.5f;
				
				if(i == 0)
				{
					curColorIntensity -= glowFirstStep;
				}
				else
				{
					curColorIntensity -= colorIntensityStep;
				}
			}
			
		}
	}
	
	
	private void OnApplicationQuit()
	{
		// Stops the device manager before disposing it on quit.
		leapFingersManager.Stop();
		leapFingersManager.Dispose();
	}
}
