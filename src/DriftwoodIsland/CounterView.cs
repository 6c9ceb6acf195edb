using TMPro;
using UnityEngine;

namespace DriftwoodIsland
{
	/// <summary>
	/// A badge with a count, hidden at 0.
	/// </summary>
	public class CounterView : MonoBehaviour
	{
		[SerializeField]
		private TextMeshProUGUI text;

		public void UpdateCount(GameObject owner, int count)
		{
			text.text = count.ToString();
			gameObject.SetActive(count > 0);
		}
	}
}
