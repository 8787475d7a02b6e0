// Plain stand-in for the Unity engine, written for this project from the scripts' calls; not the engine.
// Renderers keep the values set on them; nothing is drawn.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    /// <summary>
    /// Renderers, camera and UI helpers hold plain values for scripts to read back. Screen-to-world
    /// conversion runs through the camera's position, its orthographicSize and the fixed Screen
    /// size.
    /// </summary>
    public class Shader : Object
    {
        Shader(string name) { this.name = name; }
        /// <summary>
        /// Any name gives a new shader in this stub; Unity returns null for a shader it cannot
        /// find.
        /// </summary>
        public static Shader Find(string name) { return new Shader(name); }
    }

    public class Material : Object
    {
        readonly Dictionary<string, Color> colors = new Dictionary<string, Color>();
        public Material(Shader shader) { name = shader == null ? "" : shader.name; }
        public bool HasProperty(string property) { return property == "_Color" || colors.ContainsKey(property); }
        public void SetColor(string property, Color color) { colors[property] = color; }
        public Color GetColor(string property) { return colors.TryGetValue(property, out var c) ? c : Color.white; }
    }

    public class Renderer : Component
    {
        public bool enabled = true;
        public Material material;
        public int sortingOrder;
        /// <summary>
        /// In this stub, bounds come from the position and lossy scale, not from the drawn mesh or
        /// sprite as in Unity.
        /// </summary>
        public Bounds bounds { get { return new Bounds(transform.position, transform.lossyScale); } }
    }

    public class SpriteRenderer : Renderer
    {
        public Sprite sprite;
        public Color color = Color.white;
        public bool flipX;
    }

    public class MeshRenderer : Renderer { }

    public class LineRenderer : Renderer
    {
        [NonSerialized] public Vector3[] positions = new Vector3[0];
        public Color startColor = Color.white, endColor = Color.white;
        public float startWidth = 1f, endWidth = 1f;

        public void SetVertexCount(int count) { Array.Resize(ref positions, count); }
        public void SetPosition(int index, Vector3 position) { positions[index] = position; }
        public void SetColors(Color start, Color end) { startColor = start; endColor = end; }
        public void SetWidth(float start, float end) { startWidth = start; endWidth = end; }
    }

    public class Texture : Object { }

    public static class Screen
    {
        public static int width = 1920;
        public static int height = 1080;
    }

    /// <summary>An orthographic camera: screen pixels map onto orthographicSize around its position.</summary>
    public class Camera : Behaviour
    {
        public float orthographicSize = 5f;

        public static Camera main
        {
            get
            {
                var go = GameObject.FindGameObjectWithTag("MainCamera");
                return go == null ? null : go.GetComponent<Camera>();
            }
        }

        float Aspect { get { return (float)Screen.width / Screen.height; } }

        /// <summary>
        /// This stub ignores the camera's rotation, unlike Unity.
        /// </summary>
        public Vector3 ScreenToWorldPoint(Vector3 p)
        {
            var c = transform.position;
            return new Vector3(c.x + (p.x / Screen.width - 0.5f) * 2 * orthographicSize * Aspect,
                c.y + (p.y / Screen.height - 0.5f) * 2 * orthographicSize, c.z + p.z);
        }

        public Vector3 WorldToScreenPoint(Vector3 p)
        {
            var c = transform.position;
            return new Vector3(((p.x - c.x) / (2 * orthographicSize * Aspect) + 0.5f) * Screen.width,
                ((p.y - c.y) / (2 * orthographicSize) + 0.5f) * Screen.height, p.z - c.z);
        }
    }

    public class Canvas : Behaviour
    {
        public Camera worldCamera;
    }

    /// <summary>Screen-space UI: a RectTransform's position is in screen pixels.</summary>
    public static class RectTransformUtility
    {
        public static Vector2 WorldToScreenPoint(Camera cam, Vector3 worldPoint)
        {
            return cam == null ? (Vector2)worldPoint : (Vector2)cam.WorldToScreenPoint(worldPoint);
        }

        public static bool ScreenPointToLocalPointInRectangle(RectTransform rect, Vector2 screenPoint, Camera cam, out Vector2 localPoint)
        {
            Vector3 world = cam == null ? (Vector3)screenPoint : cam.ScreenToWorldPoint(screenPoint);
            localPoint = rect.InverseTransformPoint(world);
            // This stub always returns true; Unity returns false when the point cannot reach the
            // rectangle's plane.
            return true;
        }

        public static Bounds CalculateRelativeRectTransformBounds(Transform root, Transform child)
        {
            var rt = child as RectTransform;
            var size = rt == null ? Vector2.zero : rt.sizeDelta;
            var min = root.InverseTransformPoint(child.TransformPoint(new Vector3(-size.x / 2, -size.y / 2, 0)));
            var max = root.InverseTransformPoint(child.TransformPoint(new Vector3(size.x / 2, size.y / 2, 0)));
            return new Bounds((min + max) / 2, new Vector3(Mathf.Abs(max.x - min.x), Mathf.Abs(max.y - min.y), Mathf.Abs(max.z - min.z)));
        }
    }

    public struct ParticleCollisionEvent
    {
        public Vector3 intersection { get; set; }
    }

    /// <summary>Alive for its duration after it is made; collisions are set by the host, which also sends OnParticleCollision.</summary>
    public class ParticleSystem : Component
    {
        public float duration = 1f;
        public int maxParticles = 1000;
        [NonSerialized] readonly float bornAt = Time.time;
        [NonSerialized] public readonly List<ParticleCollisionEvent> collisionEvents = new List<ParticleCollisionEvent>();
        [NonSerialized] VelocityOverLifetimeModule velocity;

        /// <summary>
        /// This stub decides by the time since creation; Unity checks for live particles.
        /// </summary>
        public bool IsAlive() { return Time.time - bornAt < duration; }

        public VelocityOverLifetimeModule velocityOverLifetime { get { return velocity ?? (velocity = new VelocityOverLifetimeModule()); } }

        public int GetCollisionEvents(GameObject go, List<ParticleCollisionEvent> events)
        {
            events.Clear();
            events.AddRange(collisionEvents);
            return events.Count;
        }

        public class VelocityOverLifetimeModule
        {
            public MinMaxCurve y { get; set; } = new MinMaxCurve();
        }

        public struct MinMaxCurve
        {
            public float constantMax { get; set; }
        }
    }
}
