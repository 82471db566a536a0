/// <summary>
/// The two channels that AudioManager mutes separately: effects and music.
/// </summary>
public enum AudioTag
{
	Effect,
	Music
}
