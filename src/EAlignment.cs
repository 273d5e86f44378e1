/// <summary>
/// Nine alignment positions, covering a three by three grid.
/// </summary>
public enum EAlignment
{
	TopLeft,
	TopCenter,
	TopRight,
	MiddleLeft,
	MiddleCenter,
	MiddleRight,
	BottomLeft,
	BottomCenter,
	BottomRight
}
