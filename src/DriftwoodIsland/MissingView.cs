using DriftwoodIsland.Logic;

namespace DriftwoodIsland
{
	/// <summary>
	/// Dialog telling the player what is missing for a purchase.
	/// </summary>
	public class MissingView : DialogView
	{
		public static MissingView instance;

		protected override void Awake()
		{
			base.Awake();

			instance = this;
		}

		public void Show(MissingInfo info)
		{
			throw new System.NotImplementedException();
		}
	}
}
