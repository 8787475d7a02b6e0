// Plain stand-in for the Unity engine, written for this project from the scripts' calls; not the engine.
using System;
using UnityEngine.EventSystems;

namespace UnityEngine.EventSystems
{
    public abstract class UIBehaviour : MonoBehaviour { }
}

namespace UnityEngine
{
    public class Sprite : Object { }

    /// <summary>Keeps the alpha that Graphic.CrossFadeAlpha tweens (the engine keeps it on the CanvasRenderer).</summary>
    public class CanvasRenderer : Component
    {
        internal float alpha = 1f;
        public float GetAlpha() { return alpha; }
    }

    public class CanvasGroup : Behaviour
    {
        public float alpha { get; set; } = 1f;
        public bool blocksRaycasts { get; set; } = true;
        public bool interactable { get; set; } = true;
    }
}

namespace UnityEngine.UI
{
    /// <summary>Keeps the values set on it; nothing is drawn.</summary>
    public abstract class Graphic : UIBehaviour, ITickable
    {
        public Color color = Color.white;
        [NonSerialized] float fadeFrom, fadeTo, fadeDuration, fadeElapsed;
        [NonSerialized] bool fading, fadeUnscaled;

        public RectTransform rectTransform
        {
            // Each read calls AddComponent on the object, whereas Unity's rectTransform returns
            // the RectTransform the object already has.
            get { return (RectTransform)gameObject.AddComponent(typeof(RectTransform)); }
        }

        public CanvasRenderer canvasRenderer
        {
            get { return GetComponent<CanvasRenderer>() ?? gameObject.AddComponent<CanvasRenderer>(); }
        }

        public void CrossFadeAlpha(float alpha, float duration, bool ignoreTimeScale)
        {
            fadeFrom = canvasRenderer.alpha;
            fadeTo = alpha;
            fadeDuration = duration;
            fadeElapsed = 0f;
            fadeUnscaled = ignoreTimeScale;
            fading = true;
            if (duration <= 0f) { canvasRenderer.alpha = alpha; fading = false; }
        }

        void ITickable.Tick()
        {
            if (!fading) return;
            fadeElapsed += fadeUnscaled ? Time.unscaledDeltaTime : Time.deltaTime;
            float t = Mathf.Clamp01(fadeElapsed / fadeDuration);
            canvasRenderer.alpha = fadeFrom + (fadeTo - fadeFrom) * t;
            if (t >= 1f) fading = false;
        }
    }

    public abstract class MaskableGraphic : Graphic { }

    public class Image : MaskableGraphic
    {
        public Sprite sprite;
        public float fillAmount = 1f;
    }

    public class Text : MaskableGraphic
    {
        public string text = "";
    }
}
