using UnityEngine;

namespace DriftwoodIsland
{
	/// <summary>
	/// A dialog: Show activates it and Hide deactivates it, each through its start and end hooks.
	/// </summary>
	public class DialogView : MonoBehaviour
	{
		protected virtual void Awake()
		{
		}

		public virtual void Show()
		{
			OnShowStart();
			OnShowEnd();
		}

		public virtual void Hide()
		{
			OnHideStart();
			OnHideEnd();
		}

		protected virtual void OnShowStart()
		{
			gameObject.SetActive(true);
		}

		protected virtual void OnShowEnd()
		{
		}

		protected virtual void OnHideStart()
		{
		}

		protected virtual void OnHideEnd()
		{
			gameObject.SetActive(false);
		}
	}
}
