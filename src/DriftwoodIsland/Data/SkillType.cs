namespace DriftwoodIsland.Data
{
	/// <summary>
	/// The birds, each with its skill.
	/// </summary>
	public enum SkillType
	{
		Pigeon,
		Kiwi,
		Woodpecker,
		Rooster
	}
}
