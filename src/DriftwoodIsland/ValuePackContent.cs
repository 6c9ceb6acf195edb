using DG.Tweening;
using DriftwoodIsland.Data;
using TMPro;
using UnityEngine;

namespace DriftwoodIsland
{
	/// <summary>
	/// The items of one value pack, as shown in the value pack dialog.
	/// </summary>
	public class ValuePackContent : MonoBehaviour
	{
		[SerializeField]
		private TextMeshProUGUI items;

		public ValuePackData RawData { get; private set; }

		/// <summary>
		/// Shows the pack's items; a content made from an inactive template shows itself.
		/// </summary>
		public void UpdateContent(ValuePackData data)
		{
			RawData = data;
			items.text = data.Items;
			gameObject.SetActive(true);
		}

		/// <summary>
		/// The items pop in again, from nothing.
		/// </summary>
		public void StartBuyAnimation(Person person)
		{
			items.transform.localScale = Vector3.zero;
			items.transform.DOScale(Vector3.one, 0.5f).SetEase(Ease.OutBack);
		}
	}
}
