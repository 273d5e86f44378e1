/*
 * Draws a row of five boxes near the bottom-right corner, with the first numberOfActiveFingers of
 * them brighter than the rest. The setter picks target alphas, Update eases each box toward its
 * target, and OnGUI draws them scaled by the overall alpha, which InfoGUI sets.
 */
using UnityEngine;

public class FingersGUIIndicator : MonoBehaviour
{
    private const int kNumberOfElements = 5;
    private const float kElementsSeparator = 40f; 
    private const float kActiveElementAlpha = 0.5f; 
    private const float kInactiveElementAlpha = 0.08f; 
    
    private readonly Vector2 kOffset = new Vector2(-250,-40);
    private readonly Vector2 kElementSize = new Vector2(49,49);
    
    public Texture  texture;
    public bool     hidden;
    public float    alpha;
    
    private Vector2[] elementPositions;
    private float[] elementAlpha;
    private float[] elementDestAlpha;
    
    private int _numberOfActiveFingers = 0;
    public int numberOfActiveFingers {
        get {
            return _numberOfActiveFingers;
        } 
        set {
            if (value != _numberOfActiveFingers) {
                // Counts above five are capped, so a value of 7 lights all five boxes.
                _numberOfActiveFingers = Mathf.Min(value, kNumberOfElements);
                
                for(int j = 0; j < _numberOfActiveFingers; j++) {
                    elementDestAlpha[j] = kActiveElementAlpha;
                }
                for(int j = _numberOfActiveFingers; j < kNumberOfElements; j++) {
                    elementDestAlpha[j] = kInactiveElementAlpha;
                }
            }
        }
    }
    
    // Use this for initialization
    void Start () {
        elementPositions = new Vector2[kNumberOfElements];
        // Positions are multiples of the 40 px separator added to the offset: on a 1024 px wide
        // screen x runs from 814 to 974, and y sits 40 px above the bottom edge; the 49 px boxes
        // overlap by 9 px.
        elementPositions[0] = new Vector2(1,0);
        elementPositions[1] = new Vector2(2,0);
        elementPositions[2] = new Vector2(3,0);
        elementPositions[3] = new Vector2(4,0);
        elementPositions[4] = new Vector2(5,0);
        
        elementDestAlpha = new float[kNumberOfElements];
        elementAlpha = new float[kNumberOfElements];
        for(int j = 0; j < kNumberOfElements; j++) {
            elementDestAlpha[j] = kInactiveElementAlpha;
        }
    }
    
    void OnGUI()
		{
	        // Hiding only skips drawing; Update keeps fading, so the boxes reappear at their
	        // current alphas.
	        if (hidden) {
	            return;   
	        }
            for(int j = 0; j < kNumberOfElements; j++) {
                GUI.color = new Color(1,1,1,elementAlpha[j] * alpha);
                GUI.Box(new Rect(Screen.width + kOffset.x + elementPositions[j].x * kElementsSeparator,
                                Screen.height + kOffset.y + elementPositions[j].y * kElementsSeparator,
                                kElementSize.x, 
                                kElementSize.y), 
                                texture, 
                                GUIStyle.none);
            }
		}
	
	
	void Update()
	{
        for(int j = 0; j < kNumberOfElements; j++) {
            // Each frame closes a Time.deltaTime*3 fraction of the gap.
            elementAlpha[j] = Mathf.Lerp(elementAlpha[j], elementDestAlpha[j], Time.deltaTime * 3f);
        }
	}

}
