/// <summary>
/// Contract for types that offer one parameterless Setup method.
/// </summary>
public interface ILumosSetup
{
	void Setup();
}
