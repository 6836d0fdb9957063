/// <summary>
/// The UI whose inventory labels are updated.
/// </summary>
public enum ZPLAYUIType
{
	InGame = 1,
}
