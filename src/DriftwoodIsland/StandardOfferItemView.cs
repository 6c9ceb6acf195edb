using DriftwoodIsland.Data;
using UnityEngine;

namespace DriftwoodIsland
{
	/// <summary>
	/// One pack offer in the offer dialog.
	/// </summary>
	public class StandardOfferItemView : MonoBehaviour
	{
		private ValuePackData data;

		public ValuePackData Data
		{
			get
			{
				return data;
			}
			set
			{
				throw new System.NotImplementedException();
			}
		}

		public void Clear()
		{
			throw new System.NotImplementedException();
		}
	}
}
