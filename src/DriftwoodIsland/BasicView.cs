using UnityEngine;

namespace DriftwoodIsland
{
	/// <summary>
	/// A view whose subclasses fill in the hooks they need.
	/// </summary>
	public class BasicView : MonoBehaviour
	{
		protected virtual void Awake()
		{
		}

		protected virtual void OnEnable()
		{
		}

		protected virtual void OnDisable()
		{
		}

		public virtual void Clear()
		{
		}
	}
}
