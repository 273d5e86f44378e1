/// <summary>
/// Three cross promotion kinds, with None as the default value.
/// </summary>
public enum ECrossPromoType
{
	None,
	LaunchApp,
	ChangeApps
}
