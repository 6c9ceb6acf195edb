namespace DriftwoodIsland.Data
{
	/// <summary>
	/// One entry of the cookbook: the id, the group that says what it makes, and its XML content.
	/// </summary>
	public class Recipe
	{
		public string Id { get; set; }

		public string Group { get; set; }

		public string Content { get; set; }
	}
}
