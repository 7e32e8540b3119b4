/// <summary>
/// Plain property bag pairing a skill ID and amount with an effect name, duration and playback
/// flags.
/// </summary>
public class CombatEffect
{
	public string SkillID { get; set; }
	public int Amount { get; set; }
	public string EffectName { get; set; }
	public float Duration { get; set; }
	public bool LoopForever { get; set; }

	public bool PlayImmediate { get; set; }
}
