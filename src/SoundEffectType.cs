/// <summary>
/// Volume group a sound belongs to.
/// </summary>
public enum SoundEffectType
{
	Music,
	Sounds,
	Voices
}
