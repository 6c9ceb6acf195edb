namespace DriftwoodIsland.Data
{
	/// <summary>
	/// How much of something there is, up to Max; an unlimited amount counts as full.
	/// </summary>
	public class Amount
	{
		public float RawCurrent { get; set; }

		public float Max { get; set; }

		public bool Unlimited { get; set; }

		public float Current
		{
			get
			{
				return Unlimited ? Max : RawCurrent;
			}
		}

		public bool IsFull()
		{
			return Current >= Max;
		}
	}
}
