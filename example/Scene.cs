/*
 * Builds the game's scene in code before the first frame. It creates each GameObject, adds its
 * components and sets the fields they read, handing later components references to objects made
 * earlier. The public fields keep the objects that Program.Status and the tests read back. The
 * cross-promotion half makes a promo camera, a dwell-progress ring, the CCrossPromo manager with
 * its online configuration, and one app per ECrossPromoApplication value. Banner and Interstitial
 * build each app's two parts through Part, Animate and Button.
 */
using System;
using System.IO;
using UnityEngine;

/// <summary>
/// The engine's scene-loading part: builds the game's scene in code, wiring every field that the
/// scripts read, as a scene file would. Textures, materials and clips are named blank placeholders.
/// The player loop (Engine) runs it from the first frame.
/// </summary>
public class Scene
{
	public static readonly string kDefaultConfigUrl = new Uri(Path.Combine(AppContext.BaseDirectory, "crosspromo-config.txt")).AbsoluteUri;

	public readonly Camera mainCamera;
	public readonly Transform particleSystemContainer;
	public readonly ParticleEmitter[] particleEmitters;
	public readonly ParticleEngine particleEngine;
	public readonly FingersGUIIndicator fingersGUIIndicator;
	public readonly InfoGUI infoGUI;
	public readonly AudioManager audioManager;
	public readonly AudioSource musicSource;
	public readonly AudioLowPassFilter lowPassFilter;
	public readonly WindSoundsManager windSoundsManager;
	public readonly Transform rotating;
	public readonly CCrossPromo crossPromo;
	public readonly CCrossPromoProgress progress;
	public readonly CCrossPromoApp[] apps;

	public Scene(string configUrl = null)
	{
		Screen.fullScreen = true;

		GameObject cameraObject = new GameObject("Main Camera");
		cameraObject.transform.position = new Vector3(0f, 0f, -50f);
		mainCamera = cameraObject.AddComponent<Camera>();
		// An orthographic size is half the view's height, so this camera sees 90 world units from
		// top to bottom.
		mainCamera.orthographicSize = 45f;

		particleSystemContainer = new GameObject("particleSystemContainer").transform;
		particleEmitters = new ParticleEmitter[2];
		for (int i = 0; i < particleEmitters.Length; i++)
		{
			GameObject emitterObject = new GameObject("Particles " + i);
			emitterObject.transform.parent = particleSystemContainer;
			particleEmitters[i] = emitterObject.AddComponent<ParticleEmitter>();
		}

		GameObject gui = new GameObject("GUI");
		fingersGUIIndicator = gui.AddComponent<FingersGUIIndicator>();
		fingersGUIIndicator.texture = Placeholder("fingerIndicator", 49, 49);
		infoGUI = gui.AddComponent<InfoGUI>();
		infoGUI.infoTextures = new Texture[5];
		for (int i = 0; i < infoGUI.infoTextures.Length; i++)
		{
			infoGUI.infoTextures[i] = Placeholder("info" + i, 300, 80);
		}
		infoGUI.infoTextStartTexture = Placeholder("infoTextStart", 600, 60);
		infoGUI.infoTextDisconnectedTexture = Placeholder("infoTextDisconnected", 600, 60);
		infoGUI.closeButtonTexture = Placeholder("closeButton", 32, 32);
		infoGUI.cameraButtonTexture = Placeholder("cameraButton", 32, 32);
		infoGUI.soundOnButtonTexture = Placeholder("soundOnButton", 32, 32);
		infoGUI.soundOffButtonTexture = Placeholder("soundOffButton", 32, 32);
		infoGUI.musicOnButtonTexture = Placeholder("musicOnButton", 32, 32);
		infoGUI.musicOffButtonTexture = Placeholder("musicOffButton", 32, 32);
		infoGUI.screenshotTextTexture = Placeholder("screenshotText", 300, 30);
		infoGUI.watermarkTexture = Placeholder("watermark", 200, 50);
		infoGUI.midnightLogoTexture = Placeholder("logo", 512, 256);
		infoGUI.modesInfoOverlayTexture = Placeholder("modesInfoOverlay", 400, 60);

		GameObject engineObject = new GameObject("ParticleEngine");
		// ParticleEngine copies references to the camera, emitters, container and both GUI
		// components, so it must be wired after they exist; a field assigned earlier would stay
		// null.
		particleEngine = engineObject.AddComponent<ParticleEngine>();
		particleEngine.mainCamera = mainCamera;
		particleEngine.midnightEffectRenderTexture = new RenderTexture(1024, 1024, 0);
		particleEngine.midnightEffectRenderTexture.name = "midnightEffectRenderTexture";
		particleEngine.midnightEffectMaterial = new Material();
		particleEngine.particleEmitters = particleEmitters;
		particleEngine.particleSystemContainer = particleSystemContainer;
		particleEngine.fingersGUIIndicator = fingersGUIIndicator;
		particleEngine.infoGUI = infoGUI;

		GameObject audioObject = new GameObject("AudioManager");
		musicSource = audioObject.AddComponent<AudioSource>();
		lowPassFilter = audioObject.AddComponent<AudioLowPassFilter>();
		audioManager = audioObject.AddComponent<AudioManager>();
		audioManager.musicSource = musicSource;
		audioManager.lowPassFilter = lowPassFilter;
		audioManager.effects = new AudioClip[4];
		for (int i = 0; i < audioManager.effects.Length; i++)
		{
			audioManager.effects[i] = new AudioClip();
			audioManager.effects[i].name = "effect" + i;
		}

		GameObject windObject = new GameObject("WindSoundsManager");
		windSoundsManager = windObject.AddComponent<WindSoundsManager>();
		windSoundsManager.windAudioSources = new AudioSource[4];
		for (int i = 0; i < windSoundsManager.windAudioSources.Length; i++)
		{
			GameObject source = new GameObject("Wind " + i);
			source.transform.parent = windObject.transform;
			windSoundsManager.windAudioSources[i] = source.AddComponent<AudioSource>();
		}

		new GameObject("FullScreenHandler").AddComponent<FullScreenHandler>();
		// No reference to the FullScreenHandler is kept. Of the Rotate, only its transform is
		// kept, for Status to print its rotation.
		Rotate rotate = new GameObject("Rotating").AddComponent<Rotate>();
		rotate.speed = 30f;
		rotating = rotate.transform;

		GameObject promoCamera = new GameObject("CrossPromoCamera");
		promoCamera.transform.position = new Vector3(0f, 0f, -10f);
		// Size 5 gives a view 10 units high. On a screen 1080 pixels high that is 108 pixels a
		// unit, the scale the tests use between promo units and mouse pixels.
		promoCamera.AddComponent<Camera>().orthographicSize = 5f;
		promoCamera.AddComponent<CCrossPromoCamera>();

		GameObject progressObject = new GameObject("CrossPromoProgress");
		progress = progressObject.AddComponent<CCrossPromoProgress>();
		// A dwell selects a button after 1.5 s, and the ring stays shown 0.5 s longer. The tests
		// see the selection between 1.4 s and 1.6 s, and the ring gone 0.6 s after it.
		progress.m_Time = 1.5f;
		progress.m_DisplayTimeAfterFinished = 0.5f;
		GameObject animatorObject = new GameObject("CrossPromoProgressAnimator");
		animatorObject.transform.parent = progressObject.transform;
		// Status and the tests take the ring's visibility from whether this child object is
		// active, not from the progress component.
		progress.m_ProgressAnimator = animatorObject.AddComponent<CCrossPromoProgressAnimator>();
		progress.m_ProgressAnimator.m_Material = new Material();

		GameObject promoObject = new GameObject("CrossPromo");
		crossPromo = promoObject.AddComponent<CCrossPromo>();
		crossPromo.m_MouseHandling = true;
		crossPromo.m_Progress = progress;
		infoGUI.crossPromoManager = crossPromo;
		// The configuration shares the manager's GameObject, and the tests find the triggers that
		// a loaded configuration schedules among that object's components.
		CCrossPromoOnlineConfiguration configuration = promoObject.AddComponent<CCrossPromoOnlineConfiguration>();
		configuration.m_RemoteConfigUrl = configUrl ?? kDefaultConfigUrl;
		configuration.m_CrossPromo = crossPromo;

		// Enum.GetValues lists the values in ascending order, so every member of the enum gets an
		// app with both parts.
		ECrossPromoApplication[] ids = (ECrossPromoApplication[])Enum.GetValues(typeof(ECrossPromoApplication));
		apps = new CCrossPromoApp[ids.Length];
		for (int i = 0; i < ids.Length; i++)
		{
			GameObject appObject = new GameObject("App " + ids[i]);
			apps[i] = appObject.AddComponent<CCrossPromoApp>();
			apps[i].m_ApplicationID = ids[i];
			// Each app's redirect URL ends in its id, which the tests match in the open URL line.
			apps[i].m_UrlToRedirect = "https://example.com/apps/" + ids[i];
			apps[i].m_BannerVersion = Banner(apps[i]);
			apps[i].m_InterstitialVersion = Interstitial(apps[i]);
		}
		crossPromo.m_Applications = apps;
	}

	private static Texture Placeholder(string name, int width, int height)
	{
		Texture2D texture = new Texture2D(width, height);
		texture.name = name;
		return texture;
	}

	/// <summary>
	/// A strip at the bottom that moves in from below: an AABB play button and a circle close button.
	/// </summary>
	private static CCrossPromoAppPart Banner(CCrossPromoApp app)
	{
		// The banner is 8 by 2 units. The tests find it open at y -4, so its bottom edge lies on
		// the view's bottom at -5.
		CCrossPromoAppPart part = Part(app, "Banner", new Vector2(8f, 2f), new Vector2(0f, -1f), EAlignment.BottomCenter);
		// While it moves in, the tests see its y between -6.4 and -4.1 and its play button not yet
		// touchable.
		CCrossPromoAppPartAnimatorMove animator = part.gameObject.AddComponent<CCrossPromoAppPartAnimatorMove>();
		animator.m_FromPosition = new Vector2(0f, -1.5f);
		animator.m_Alignment = EAlignment.BottomCenter;
		Animate(animator, part);
		// An axis-aligned 6 by 1.6 box left of centre: with the banner at y -4, it spans x -3.8 to
		// 2.2 and y -4.8 to -3.2.
		part.m_PlayButton = Button(part, "Play", ECrossPromoTouchColliderType.AABB, new Vector3(-0.8f, 0f, -0.1f), new Vector2(6f, 1.6f), 0f);
		// A 0.4 circle at the top right, centred on (3.5, -3.5) once open. Its z of -0.2 puts it
		// nearer the promo camera than the play button.
		part.m_CloseButton = Button(part, "Close", ECrossPromoTouchColliderType.CIRCLE, new Vector3(3.5f, 0.5f, -0.2f), new Vector2(0f, 0f), 0.4f);
		return part;
	}

	/// <summary>
	/// A panel in the middle that fades in: an OBB play button and an AABB close button.
	/// </summary>
	private static CCrossPromoAppPart Interstitial(CCrossPromoApp app)
	{
		// 12 by 8 units, so the 1 by 1 close box at (5.5, 3.5) fits inside the top-right corner, 6
		// and 4 units from the centre.
		CCrossPromoAppPart part = Part(app, "Interstitial", new Vector2(12f, 8f), new Vector2(0f, 0f), EAlignment.MiddleCenter);
		Animate(part.gameObject.AddComponent<CCrossPromoAppPartAnimatorFade>(), part);
		part.m_PlayButton = Button(part, "Play", ECrossPromoTouchColliderType.OBB, new Vector3(0f, -2f, -0.1f), new Vector2(6f, 2f), 0f);
		part.m_CloseButton = Button(part, "Close", ECrossPromoTouchColliderType.AABB, new Vector3(5.5f, 3.5f, -0.2f), new Vector2(1f, 1f), 0f);
		return part;
	}

	private static CCrossPromoAppPart Part(CCrossPromoApp app, string name, Vector2 size, Vector2 position, EAlignment alignment)
	{
		GameObject partObject = new GameObject(app.gameObject.name + " " + name);
		partObject.transform.parent = app.transform;
		partObject.AddComponent<MeshRenderer>();
		CCrossPromoAppPart part = partObject.AddComponent<CCrossPromoAppPart>();
		part.m_Size = size;
		part.m_Position = position;
		part.m_Alignment = alignment;
		part.m_Application = app;
		return part;
	}

	private static void Animate(CCrossPromoAppPartAnimatorBase animator, CCrossPromoAppPart part)
	{
		animator.m_CrossPromoVersion = part;
		// A linear 0-to-1 curve over 0.5 s, so each open or close takes half a second. Switching
		// parts takes a close and then an open.
		animator.m_AnimationCurve = AnimationCurve.Linear(0f, 0f, 1f, 1f);
		animator.m_Time = 0.5f;
	}

	private static CCrossPromoButton Button(CCrossPromoAppPart part, string name, ECrossPromoTouchColliderType type, Vector3 localPosition, Vector2 size, float radius)
	{
		GameObject buttonObject = new GameObject(part.gameObject.name + " " + name);
		buttonObject.transform.parent = part.transform;
		buttonObject.transform.localPosition = localPosition;
		buttonObject.AddComponent<MeshRenderer>();
		CCrossPromoTouchCollider collider = buttonObject.AddComponent<CCrossPromoTouchCollider>();
		collider.m_Type = type;
		collider.m_BaseSize = size;
		collider.m_BaseRadius = radius;
		CCrossPromoButton button = buttonObject.AddComponent<CCrossPromoButton>();
		button.m_TouchCollider = collider;
		button.m_ProgressAlpha = 0.6f;
		return button;
	}
}
