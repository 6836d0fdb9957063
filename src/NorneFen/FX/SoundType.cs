/*
 * Sound channels, each with its own source and switch.
 */
namespace NorneFen.FX
{
	public enum SoundType
	{
		BGM,
		FX,
		Ambience,
		UI,
	}
}
