/// <summary>
/// Effect kinds, numbered from 0 in declaration order by default.
/// </summary>
public enum TEffect {
	Skill,
	Ability,
	MapBG,
	CombatBG,
	Monster,
	ConquestMap
}
