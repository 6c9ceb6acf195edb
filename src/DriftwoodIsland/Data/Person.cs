namespace DriftwoodIsland.Data
{
	/// <summary>
	/// A person of the island; a sealed person has not joined yet.
	/// </summary>
	public class Person : Base
	{
		public bool Sealed { get; set; }

		public bool IsSealed()
		{
			return Sealed;
		}
	}
}
