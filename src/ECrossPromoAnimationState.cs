/// <summary>
/// Three animation states for cross promotion: open, close and idle.
/// </summary>
public enum ECrossPromoAnimationState
{
	Open,
	Close,
	Idle
}
