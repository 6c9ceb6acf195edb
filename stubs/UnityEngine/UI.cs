// Stand-in for Unity's UI: UIBehaviour, Graphic, Image and Button (nothing is drawn).
using UnityEngine.Events;

namespace UnityEngine.EventSystems
{
	public abstract class UIBehaviour : MonoBehaviour
	{
		protected virtual void Awake() { }
		protected virtual void OnEnable() { }
		protected virtual void Start() { }
		protected virtual void OnDisable() { }
	}
}

namespace UnityEngine.UI
{
	public class Graphic : EventSystems.UIBehaviour
	{
		public RectTransform rectTransform { get { return transform as RectTransform; } }
		public virtual Material material { get; set; }
	}

	public class Image : Graphic
	{
		Sprite _overrideSprite;
		public Sprite sprite { get; set; }
		/// <summary>Reads as the sprite shown: the override when set, else the sprite.</summary>
		public Sprite overrideSprite { get { return _overrideSprite != null ? _overrideSprite : sprite; } set { _overrideSprite = value; } }

		public void SetNativeSize()
		{
			if (overrideSprite != null) rectTransform.sizeDelta = new Vector2(overrideSprite.rect.width, overrideSprite.rect.height);
		}
	}

	public class Button : EventSystems.UIBehaviour
	{
		public class ButtonClickedEvent : UnityEvent { }
		/// <summary>
		/// No input reaches this stub, so onClick runs only when code invokes it, while a Unity
		/// Button invokes it on a click when interactable.
		/// </summary>
		public ButtonClickedEvent onClick = new ButtonClickedEvent();
		public Graphic targetGraphic;
		public bool interactable = true;
		public Image image { get { return targetGraphic as Image; } set { targetGraphic = value; } }
	}
}
