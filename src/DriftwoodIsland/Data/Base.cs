namespace DriftwoodIsland.Data
{
	/// <summary>
	/// Any object of the game's data, known by its id.
	/// </summary>
	public class Base
	{
		public string Id { get; set; }
	}
}
