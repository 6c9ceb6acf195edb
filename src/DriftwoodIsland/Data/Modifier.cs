namespace DriftwoodIsland.Data
{
	/// <summary>
	/// A change to what the player holds, such as a price.
	/// </summary>
	public class Modifier
	{
	}
}
