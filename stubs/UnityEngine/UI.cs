// Stand-in for the Unity engine's UI (UnityEngine.UI): graphics, selectables and the canvas scaler, kept as state (nothing is drawn).
using System;
using System.Collections;
using UnityEngine.Events;
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
	[RequireComponent(typeof(RectTransform))]
	public abstract class Graphic : MonoBehaviour
	{
		[NonSerialized] Coroutine fade;
		[NonSerialized] CanvasRenderer rendererState;

		public virtual Color color { get; set; } = Color.white;

		public CanvasRenderer canvasRenderer
		{
			get { return rendererState ?? (rendererState = new CanvasRenderer()); }
		}

		public virtual void CrossFadeAlpha(float alpha, float duration, bool ignoreTimeScale)
		{
			if (fade != null)
			{
				StopCoroutine(fade);
			}
			fade = gameObject.activeInHierarchy ? StartCoroutine(Fade(canvasRenderer.GetAlpha(), alpha, duration, ignoreTimeScale)) : null;
			if (fade == null)
			{
				canvasRenderer.SetAlpha(alpha);
			}
		}

		IEnumerator Fade(float from, float to, float duration, bool ignoreTimeScale)
		{
			for (float elapsed = 0f; elapsed < duration; )
			{
				elapsed += ignoreTimeScale ? Time.unscaledDeltaTime : Time.deltaTime;
				canvasRenderer.SetAlpha(Mathf.Lerp(from, to, elapsed / duration));
				yield return null;
			}
			canvasRenderer.SetAlpha(to);
		}
	}

	public class Text : Graphic
	{
		public virtual string text { get; set; } = "";
	}

	public class Image : Graphic
	{
		float fill = 1f;

		public Sprite sprite { get; set; }

		public float fillAmount
		{
			get { return fill; }
			set { fill = Mathf.Clamp01(value); }
		}
	}

	public struct ColorBlock
	{
		public Color normalColor { get; set; }
	}

	public class Selectable : MonoBehaviour
	{
		public ColorBlock colors { get; set; } = new ColorBlock { normalColor = Color.white };

		/// <summary>
		/// Both handlers are empty here, while Unity's Selectable updates its selection state and
		/// transition visuals on deselect and on pointer exit.
		/// </summary>
		public virtual void OnDeselect(BaseEventData eventData)
		{
		}

		public virtual void OnPointerExit(PointerEventData eventData)
		{
		}
	}

	public class Button : Selectable
	{
		[Serializable]
		public class ButtonClickedEvent : UnityEvent
		{
		}

		public ButtonClickedEvent onClick { get; set; } = new ButtonClickedEvent();
	}

	public class CanvasScaler : MonoBehaviour
	{
		public Vector2 referenceResolution { get; set; } = new Vector2(800f, 600f);
		public float matchWidthOrHeight { get; set; }
	}
}
