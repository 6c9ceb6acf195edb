namespace DriftwoodIsland.Data
{
	/// <summary>
	/// How a value pack was used.
	/// </summary>
	public enum ValuePackUseType
	{
		NONE,
		BUY_FROM_VIEW
	}
}
