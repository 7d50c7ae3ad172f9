// Stand-in for the Unity engine (no rendering/sound/physics): uGUI components (UnityEngine.UI) and Canvas; they hold state and raise events, nothing is drawn.
using System.Runtime.CompilerServices;
using UnityEngine.Events;
using UnityEngine.EventSystems;

namespace UnityEngine
{
	public enum TextAnchor { MiddleLeft = 3, MiddleCenter, MiddleRight }
	public enum FontStyle { Normal, Bold, Italic, BoldAndItalic }

	public sealed class Canvas : Behaviour
	{
		public Camera worldCamera { get; set; }
	}
}

namespace UnityEngine.UI
{
	public abstract class Graphic : UIBehaviour
	{
		public Color color { get; set; } = Color.white;
		public bool raycastTarget { get; set; } = true;
		public RectTransform rectTransform => transform as RectTransform;
	}

	public class Image : Graphic
	{
		public Sprite sprite { get; set; }

		// A blank placeholder sprite has no size: the rect then keeps its size.
		public void SetNativeSize()
		{
			if (sprite != null && sprite.rect.width > 0f && sprite.rect.height > 0f)
				rectTransform.sizeDelta = new Vector2(sprite.rect.width, sprite.rect.height);
		}
	}

	public class Text : Graphic
	{
		string m_Text = "";

		public string text { get => m_Text; set => m_Text = value ?? ""; }
		public int fontSize { get; set; } = 14;
		public TextAnchor alignment { get; set; }
	}

	public class Button : UIBehaviour
	{
		public class ButtonClickedEvent : UnityEvent { }

		// Listeners added at run time belong to this instance only (an Instantiate copy starts without them).
		static readonly ConditionalWeakTable<Button, ButtonClickedEvent> s_OnClick = new ConditionalWeakTable<Button, ButtonClickedEvent>();

		public ButtonClickedEvent onClick => s_OnClick.GetValue(this, _ => new ButtonClickedEvent());
	}

	public class InputField : UIBehaviour
	{
		public class SubmitEvent : UnityEvent<string> { }

		static readonly ConditionalWeakTable<InputField, SubmitEvent> s_OnEndEdit = new ConditionalWeakTable<InputField, SubmitEvent>();
		string m_Text = "";

		public string text { get => m_Text; set => m_Text = value ?? ""; }

		public SubmitEvent onEndEdit => s_OnEndEdit.GetValue(this, _ => new SubmitEvent());
	}

	public class Scrollbar : UIBehaviour { }

	public class ScrollRect : UIBehaviour
	{
		public RectTransform content { get; set; }
		public float verticalNormalizedPosition { get; set; }

		// No drag inertia runs here: nothing to start or stop.
		public virtual void OnBeginDrag(PointerEventData eventData) { }
		public virtual void OnEndDrag(PointerEventData eventData) { }
		public virtual void StopMovement() { }
	}

	public class CanvasScaler : UIBehaviour
	{
		public Vector2 referenceResolution { get; set; } = new Vector2(800f, 600f);
		public float matchWidthOrHeight { get; set; }
	}

	public class Shadow : UIBehaviour { }
}
