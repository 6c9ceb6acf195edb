namespace DriftwoodIsland.Data
{
	/// <summary>
	/// A change of an item's amount: negative to spend, positive to gain.
	/// </summary>
	public class ItemModifier : Modifier
	{
		public Base Item { get; set; }

		public float Current { get; set; }
	}
}
