using DriftwoodIsland.Data;
using UnityEngine;

namespace DriftwoodIsland.Logic
{
	/// <summary>
	/// Works out what is missing for a price and how to get it.
	/// </summary>
	public class MissingManager : MonoBehaviour
	{
		public static MissingManager instance;

		private void Awake()
		{
			instance = this;
		}

		public MissingInfo Buy(Modifier price)
		{
			throw new System.NotImplementedException();
		}
	}
}
