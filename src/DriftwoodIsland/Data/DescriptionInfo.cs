namespace DriftwoodIsland.Data
{
	/// <summary>
	/// The texts that describe an object.
	/// </summary>
	public class DescriptionInfo
	{
		public string Title { get; set; }
	}
}
