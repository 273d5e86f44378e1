/*
 * Draws the on-screen interface: an intro logo that fades over about five seconds, a row of
 * buttons at the top right, an info overlay that fades in and out, and the finger and selection
 * indicators. Other code chooses the overlay text with showInfoStart, showInfoDisconnected or
 * hideInfo, and Update eases the alphas toward their targets. The camera button starts a per-frame
 * countdown in takeScreenshotSteps that both Update and OnGUI read, so the screenshot is taken on
 * a frame where only the watermark is drawn.
 */
using UnityEngine;
using System;

/// <summary>
/// Start reads the indicator with GetComponent, and this attribute makes sure it is present.
/// </summary>
[RequireComponent(typeof(FingersGUIIndicator))]
public class InfoGUI : MonoBehaviour {
    
    
    private enum DisplayingInfoType {
        None = 0,
        Start,
        Disconnected 
    }

    private const float kSeparator = 16f;
    private const float kTopOffset = 60f;
    private const float kIntroFadeOutSpeed = 0.2f;

    // Variables

    public Texture[] infoTextures;
    public Texture infoTextStartTexture;
    public Texture infoTextDisconnectedTexture;
    public Texture closeButtonTexture;
    public Texture cameraButtonTexture;
    public Texture soundOnButtonTexture;
    public Texture soundOffButtonTexture;
    public Texture musicOnButtonTexture;
    public Texture musicOffButtonTexture;
    public Texture screenshotTextTexture;
    public Texture watermarkTexture;

	public Texture midnightLogoTexture;
	public Texture modesInfoOverlayTexture;

    public CCrossPromo crossPromoManager;

    private Rect[] infoBoxRects;
    private Texture infoTextTexture;

    private float _alpha;
    private float destAlpha;

    private float top;

    private float screenshotTextAlpha;
    private float screenshotTextDestAlpha;
    private float screenshotTextTimer;

    private float _introAlpha;

    private int takeScreenshotSteps;

    private FingersGUIIndicator fingersGUIIndicator;

    private SelectGUIIndicator _speedGUIIndicator;
    private SelectGUIIndicator _colorGUIIndicator;
    private SelectGUIIndicator _alternativeGUIIndicator;

    private RenderTexture screenshotRenderTexture;
    private Texture2D screenshotTexture;

    private readonly string screenshotNumKey = "ScreenshotNum";
    
    private DisplayingInfoType displayingInfoType;

    // Other
    public float alpha {
        get {
            return _alpha;
        }
    }
    public float introAlpha {
        get {
            return _introAlpha;
        }
    }
    
    public SelectGUIIndicator speedGUIIndicator {
        get {
            return _speedGUIIndicator;   
        }
    }
    
    public SelectGUIIndicator colorGUIIndicator {
        get {
            return _colorGUIIndicator;   
        }
    }
    
    public SelectGUIIndicator alternativeGUIIndicator {
        get {
            return _alternativeGUIIndicator;   
        }
    }
    
    void Start () {
        _introAlpha = 1f;

        // Textures sit two to a row, so five textures make three rows.
        int numberOfRows = Mathf.CeilToInt(infoTextures.Length * 0.5f);

        // Rows are centred vertically below the top offset using the first texture's height, so
        // infoTextures needs at least one entry. Example: with a screen height of 800 and three
        // rows of 100 px, top is 60 + 400 − 150 − 16 = 294.
        top = kTopOffset + Screen.height  * 0.5f - numberOfRows * infoTextures[0].height * 0.5f - (numberOfRows - 1) * kSeparator * 0.5f;

        infoBoxRects = new Rect[infoTextures.Length];
        for (int i = 0; i < infoBoxRects.Length; i++) {
            // Even indices go left of centre and odd ones right, 8 px from the middle; a last
            // texture with an even index is centred in its own row.
            if (i != infoBoxRects.Length - 1 || i % 2 == 1) {
                if (i % 2 == 0) {
                    infoBoxRects[i] = new Rect(Screen.width * 0.5f - 8 - infoTextures[i].width, 
                                               top + (i / 2) * (kSeparator + infoTextures[i].height),
                                               infoTextures[i].width,
                                               infoTextures[i].height);
                } else {
                    infoBoxRects[i] = new Rect(Screen.width * 0.5f + 8, 
                                               top + (i / 2) * (kSeparator + infoTextures[i].height),
                                               infoTextures[i].width,
                                               infoTextures[i].height);
                }
            } else {
                infoBoxRects[i] = new Rect(Screen.width * 0.5f - infoTextures[i].width * 0.5f, 
                                           top + (i / 2) * (kSeparator + infoTextures[i].height),
                                           infoTextures[i].width,
                                           infoTextures[i].height);
            }
        }
        
        fingersGUIIndicator = GetComponent<FingersGUIIndicator>();
        
        // Three selection indicators are stacked 10 px apart near the bottom-left and share the
        // fingers indicator's texture.
        _speedGUIIndicator = new SelectGUIIndicator(4, new Vector2(10,Screen.height - 20),fingersGUIIndicator.texture);
        _colorGUIIndicator = new SelectGUIIndicator(4, new Vector2(10,Screen.height - 30),fingersGUIIndicator.texture);
        _alternativeGUIIndicator = new SelectGUIIndicator(4, new Vector2(10,Screen.height - 40),fingersGUIIndicator.texture);
    }

    public void showInfoDisconnected() {
        // A repeated call for the type already shown returns early and leaves the fade untouched.
        if (displayingInfoType == DisplayingInfoType.Disconnected) {
            return;
        }
        displayingInfoType = DisplayingInfoType.Disconnected;
        destAlpha = 1;
        infoTextTexture = infoTextDisconnectedTexture;
    }

    public void showInfoStart() {
        if (displayingInfoType == DisplayingInfoType.Start) {
            return;
        }
        displayingInfoType = DisplayingInfoType.Start;
        destAlpha = 1;
        infoTextTexture = infoTextStartTexture;
    }

    public void hideInfo() {
        if (displayingInfoType == DisplayingInfoType.None) {
            return;
        }
        // infoTextTexture is kept, so the fade-out still draws the last message.
        displayingInfoType = DisplayingInfoType.None;
        destAlpha = 0;
    }

    void Update () {
        // Fading in uses rate 2 and fading out uses rate 4, so the overlay leaves about twice as
        // fast as it arrives.
        if (_alpha < destAlpha) {
            _alpha = Mathf.Lerp(_alpha, destAlpha, Time.deltaTime * 2);
        } else {
            _alpha = Mathf.Lerp(_alpha, destAlpha, Time.deltaTime * 4);   
        }
        
        if (_introAlpha > 0.01f) {
            // At 0.2 per second the logo fades in about five seconds, and the overlay is held at
            // zero until then.
            _introAlpha -= Time.deltaTime * kIntroFadeOutSpeed;
            _alpha = 0;
        }
        
        screenshotTextTimer -= Time.deltaTime;
        
        // The camera button sets this timer to 5 s. The label aims for full alpha while the timer
        // runs, then fades out.
        if (screenshotTextTimer > 0) {
            screenshotTextDestAlpha = 1;   
        } else {
            screenshotTextTimer = 0;
            screenshotTextDestAlpha = 0;
        }
        
        screenshotTextAlpha = Mathf.Lerp(screenshotTextAlpha, screenshotTextDestAlpha, Time.deltaTime * 4);
        
        // Two is the value the camera button sets, and the count drops every frame, so this runs
        // once, on the first Update after the click.
        if (takeScreenshotSteps == 2) {
            // The PlayerPrefs counter reads as 0 when unset, so the first file is numbered 1. It
            // is saved after the capture, so the numbers keep rising between runs.
            int screenshotNum = PlayerPrefs.GetInt(screenshotNumKey);
            screenshotNum++;
        
            string path = System.Environment.GetFolderPath(System.Environment.SpecialFolder.Desktop) + "/Midnight " + screenshotNum + ".png";

    		Application.CaptureScreenshot (path);
            
            PlayerPrefs.SetInt(screenshotNumKey, screenshotNum);
        }
        
        // Indicators fade in with the square of the logo's progress: at an intro alpha of 0.5 they
        // are at 0.25.
        fingersGUIIndicator.alpha = (1 - _introAlpha) * (1 - _introAlpha);
        
        _speedGUIIndicator.alpha = (1 - _introAlpha) * (1 - _introAlpha);
        _speedGUIIndicator.Update();
        
        _colorGUIIndicator.alpha = (1 - _introAlpha) * (1 - _introAlpha);
        _colorGUIIndicator.Update();
        
        _alternativeGUIIndicator.alpha = (1 - _introAlpha) * (1 - _introAlpha);
        _alternativeGUIIndicator.Update();

        // The countdown keeps falling below zero every frame, and OnGUI reads its sign.
        takeScreenshotSteps--;
    }

    void OnGUI() {
        if (_introAlpha > 0.01f) {
            GUI.color = new Color(1,1,1,introAlpha);
            GUI.Box(new Rect(Screen.width * 0.5f - midnightLogoTexture.width * 0.5f, 
                            Screen.height * 0.5f - midnightLogoTexture.height * 0.5f,
                            midnightLogoTexture.width,
                            midnightLogoTexture.height),
                            midnightLogoTexture,
                            GUIStyle.none);
        }
    
        // While the countdown is positive, which covers the capture frame, only the logo and a
        // faint watermark are drawn, and the buttons and overlay are skipped.
        if (takeScreenshotSteps > 0) {
            GUI.color = new Color(1f, 1f, 1f, 0.4f);

            GUI.Box(new Rect(8, Screen.height - watermarkTexture.height - 8,
                             watermarkTexture.width,
                             watermarkTexture.height),
                             watermarkTexture,
                             GUIStyle.none);
            return;
        }
        
        GUI.color = new Color(1,1,1,(1 - _introAlpha) * (1 - _introAlpha) * 0.5f);

        // Buttons are laid out from the right edge leftward, each one 14 px left of the previous
        // one.
        Rect closeButtonRect = new Rect(Screen.width - 8 - closeButtonTexture.width,
                                        8, 
                                        closeButtonTexture.width,
                                        closeButtonTexture.height);
        if (GUI.Button(closeButtonRect, closeButtonTexture, GUIStyle.none)) {
            Application.Quit();
        }

        Rect cameraButtonRect = new Rect(closeButtonRect.x - 14 - cameraButtonTexture.width,
                                         6, 
                                         cameraButtonTexture.width,
                                         cameraButtonTexture.height);
        if (GUI.Button(cameraButtonRect, cameraButtonTexture, GUIStyle.none)) {
            // Sets both the label timer and the countdown; the capture happens in the next Update.
            screenshotTextTimer = 5;
            takeScreenshotSteps = 2;
        }

		Texture soundButtonTexture = (WindSoundsManager.instance.mute) ? soundOffButtonTexture : soundOnButtonTexture;
		var soundButtonRect = new Rect(cameraButtonRect.x - 14 - soundButtonTexture.width,
		                                 8, 
		                               soundButtonTexture.width,
		                               soundButtonTexture.height);
		if (GUI.Button(soundButtonRect, soundButtonTexture, GUIStyle.none)) {
			// Toggles the wind sounds mute flag, whose current state picks the texture above.
			WindSoundsManager.instance.mute = !WindSoundsManager.instance.mute;
		}

        Texture musicButtonTexture = (AudioManager.instance.mute) ? musicOffButtonTexture : musicOnButtonTexture;
		var musicButtonRect = new Rect(soundButtonRect.x - 14 - musicButtonTexture.width,
		                                 6, 
		                               musicButtonTexture.width,
		                               musicButtonTexture.height);

		if (GUI.Button(musicButtonRect, musicButtonTexture, GUIStyle.none)) {
			// AudioManager's mute setter also saves the choice in PlayerPrefs, so it lasts between
			// runs.
			AudioManager.instance.mute = !AudioManager.instance.mute;
		}
        


        
        // Hidden while the countdown is zero or above, so the indicators stay off for one more
        // frame after the watermark-only frames.
        fingersGUIIndicator.hidden = takeScreenshotSteps >= 0;
        
        _speedGUIIndicator.hidden = takeScreenshotSteps >= 0;
        _speedGUIIndicator.OnGUI();
        
        _colorGUIIndicator.hidden = takeScreenshotSteps >= 0;
        _colorGUIIndicator.OnGUI();
        
        _alternativeGUIIndicator.hidden = takeScreenshotSteps >= 0;
        _alternativeGUIIndicator.OnGUI();
        
        if (screenshotTextAlpha > 0.05f) {
            GUI.color = new Color(1,1,1,screenshotTextAlpha);
            GUI.Box(new Rect(Screen.width * 0.5f - screenshotTextTexture.width * 0.5f, 
                            9,
                            screenshotTextTexture.width,
                            screenshotTextTexture.height),
                            screenshotTextTexture,
                            GUIStyle.none);
        }
        
        // Below this threshold the overlay counts as invisible and nothing more is drawn.
        if(_alpha < 0.01f) {
            return;   
        }



		GUI.color = new Color(1f, 1f, 1f, _alpha);
		
		GUI.Box(new Rect(50, Screen.height - 81, modesInfoOverlayTexture.width, modesInfoOverlayTexture.height),
                             modesInfoOverlayTexture,
                             GUIStyle.none);

		// The message chosen by showInfoStart or showInfoDisconnected is centred horizontally at
		// the top offset.
		GUI.Box(new Rect(Screen.width * 0.5f - infoTextTexture.width * 0.5f, 
                         kTopOffset,
                         infoTextTexture.width,
                         infoTextTexture.height),
		                 infoTextTexture,
				         GUIStyle.none);
        
        // Info boxes are drawn at zero alpha while the cross-promo manager is active with the
        // interstitial version, and at the overlay alpha otherwise.
        GUI.color = new Color(1,1,1,_alpha * ((crossPromoManager.m_IsActive && crossPromoManager.m_CurrentVersion == ECrossPromoVersion.Interstitial) ? 0f : 1f));

		for (int i = 0; i < infoBoxRects.Length; i++) {
			GUI.Box(infoBoxRects[i],
							infoTextures[i],
							GUIStyle.none);
		}
        

    }
}
