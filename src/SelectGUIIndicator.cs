/*
 * Draws a horizontal row of textured boxes in which the selected box is brighter. Each box's alpha
 * fades toward its target in Update and is drawn in OnGUI multiplied by the overall alpha. Update
 * must run every frame for selection changes to show.
 */
using UnityEngine;

public class SelectGUIIndicator
{
	/// <summary>
	/// The initializer of 3 is replaced by the constructor argument, which also sets the array
	/// lengths.
	/// </summary>
	public readonly int numberOfElements = 3;
	public Vector2 elementSize = new Vector2(10, 10);
	public float elementSeparator = 12f;
	public Vector2 position;
	public Texture texture;
	public bool hidden = false;
	public float alpha = 0;

	const float kActiveElementAlpha = 0.5f;
	const float kInactiveElementAlpha = 0.08f;

	float[] elementAlpha;
	float[] elementDestAlpha;

	int _selectedElementIdx = 0;

	public SelectGUIIndicator(int initNumberOfElements, Vector2 initPosition, Texture initTexture)
	{
		numberOfElements = initNumberOfElements;
		position = initPosition;
		texture = initTexture;
		// Every element starts at alpha 0 and fades in toward its level, the initially selected one
		// toward the active level, so nothing pops on the first frame.
		elementDestAlpha = new float[numberOfElements];
		elementAlpha = new float[numberOfElements];

		for (int i = 0; i < numberOfElements; ++i) 
		{
			elementDestAlpha[i] = (i == _selectedElementIdx) ? kActiveElementAlpha : kInactiveElementAlpha;
		}
	}
	
	public int selectedElementIdx
	{
		get {return _selectedElementIdx;}
		set {
			// The old index is compared before clamping, and out-of-range values clamp into
			// 0..n-1; for example, 7 with three elements selects 2.
			if (value != _selectedElementIdx) {
				_selectedElementIdx = Mathf.Max(0, Mathf.Min(value, numberOfElements-1));
				for (int i = 0; i < numberOfElements; ++i) 
				{
					if (i == _selectedElementIdx) 
					{
						elementDestAlpha[i] = kActiveElementAlpha;
					}
					else
					{
						elementDestAlpha[i] = kInactiveElementAlpha;
					}
				}	
			}
		}
	}

	public void OnGUI()
	{
		if (hidden)
		{
			return;
		}

		float positionX = position.x;

		for (int i = 0; i < numberOfElements; ++i) 
		{
			// GUI.color stays at the last box's tint after the loop.
			GUI.color = new Color(1f, 1f, 1f, elementAlpha[i] * alpha);
			GUI.Box(new Rect(positionX, position.y, elementSize.x, elementSize.y), texture, GUIStyle.none);
			positionX += elementSeparator;
		}
	}
	
	public void Update()
	{
		for (int i = 0; i < numberOfElements; ++i) 
		{
			// Closes 3·dt of the remaining gap per frame, about 5% at 60 frames per second.
			elementAlpha[i] = Mathf.Lerp(elementAlpha[i], elementDestAlpha[i], Time.deltaTime * 3);
		}
	}
}
