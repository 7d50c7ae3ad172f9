// Stand-in for the Unity engine (no rendering/sound/physics): uGUI components (UnityEngine.UI), Canvas, CanvasGroup; they hold state and raise events, nothing is drawn.
using System.Runtime.CompilerServices;
using UnityEngine.Events;
using UnityEngine.EventSystems;

namespace UnityEngine
{
	public enum TextAnchor { UpperLeft, UpperCenter, UpperRight, MiddleLeft, MiddleCenter, MiddleRight, LowerLeft, LowerCenter, LowerRight }
	public enum FontStyle { Normal, Bold, Italic, BoldAndItalic }

	public sealed class Canvas : Behaviour
	{
		public Camera worldCamera { get; set; }
	}

	public sealed class CanvasGroup : Behaviour
	{
		public float alpha { get; set; } = 1f;
		public bool interactable { get; set; } = true;
		public bool blocksRaycasts { get; set; } = true;
	}
}

namespace UnityEngine.UI
{
	public abstract class Graphic : UIBehaviour
	{
		Color m_Color = Color.white;
		bool m_RaycastTarget = true;

		public virtual Color color { get => m_Color; set => m_Color = value; }
		public virtual bool raycastTarget { get => m_RaycastTarget; set => m_RaycastTarget = value; }
		public RectTransform rectTransform => transform as RectTransform;
	}

	public abstract class MaskableGraphic : Graphic { }

	public class Image : MaskableGraphic
	{
		public Sprite sprite { get; set; }

		// A blank placeholder sprite has no size: the rect then keeps its size.
		public void SetNativeSize()
		{
			if (sprite != null && sprite.rect.width > 0f && sprite.rect.height > 0f)
				rectTransform.sizeDelta = new Vector2(sprite.rect.width, sprite.rect.height);
		}
	}

	public class Text : MaskableGraphic
	{
		string m_Text = "";

		public virtual string text { get => m_Text; set => m_Text = value ?? ""; }
		public int fontSize { get; set; } = 14;
		public TextAnchor alignment { get; set; }
	}

	public class Selectable : UIBehaviour { }

	public class Button : Selectable
	{
		public class ButtonClickedEvent : UnityEvent { }

		// Listeners added at run time belong to this instance only (an Instantiate copy starts without them).
		static readonly ConditionalWeakTable<Button, ButtonClickedEvent> s_OnClick = new ConditionalWeakTable<Button, ButtonClickedEvent>();

		public ButtonClickedEvent onClick
		{
			get => s_OnClick.GetValue(this, _ => new ButtonClickedEvent());
			set => s_OnClick.AddOrUpdate(this, value);
		}
	}

	public class InputField : Selectable
	{
		public class SubmitEvent : UnityEvent<string> { }

		static readonly ConditionalWeakTable<InputField, SubmitEvent> s_OnEndEdit = new ConditionalWeakTable<InputField, SubmitEvent>();
		string m_Text = "";

		public string text { get => m_Text; set => m_Text = value ?? ""; }

		public SubmitEvent onEndEdit
		{
			get => s_OnEndEdit.GetValue(this, _ => new SubmitEvent());
			set => s_OnEndEdit.AddOrUpdate(this, value);
		}
	}

	public class Scrollbar : Selectable { }

	public class ScrollRect : UIBehaviour
	{
		public RectTransform content { get; set; }
		public float verticalNormalizedPosition { get; set; }
		public Vector2 velocity { get; set; }
		public bool dragging { get; private set; }

		public virtual void OnBeginDrag(PointerEventData eventData) => dragging = true;
		public virtual void OnEndDrag(PointerEventData eventData) => dragging = false;
		public virtual void StopMovement() => velocity = Vector2.zero;
	}

	public class CanvasScaler : UIBehaviour
	{
		public Vector2 referenceResolution { get; set; } = new Vector2(800f, 600f);
		public float matchWidthOrHeight { get; set; }
	}

	public abstract class BaseMeshEffect : UIBehaviour { }

	public class Shadow : BaseMeshEffect
	{
		public Color effectColor { get; set; } = new Color(0f, 0f, 0f, 0.5f);
		public Vector2 effectDistance { get; set; } = new Vector2(1f, -1f);
	}
}
