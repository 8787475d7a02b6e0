// Plain stand-in for the Unity engine, written for this project from the scripts' calls; not the engine.
namespace UnityEngine
{
    public struct Bounds
    {
        private Vector3 _center, _extents;

        public Bounds(Vector3 center, Vector3 size) { _center = center; _extents = size * 0.5f; }

        public Vector3 center { get => _center; set => _center = value; }
        public Vector3 extents { get => _extents; set => _extents = value; }
        public Vector3 size { get => _extents * 2f; set => _extents = value * 0.5f; }
        public Vector3 min { get => _center - _extents; set => SetMinMax(value, max); }
        public Vector3 max { get => _center + _extents; set => SetMinMax(min, value); }

        private void SetMinMax(Vector3 lo, Vector3 hi)
        {
            _extents = (hi - lo) * 0.5f;
            _center = lo + _extents;
        }

        public bool Intersects(Bounds o)
        {
            Vector3 a0 = min, a1 = max, b0 = o.min, b1 = o.max;
            return a0.x <= b1.x && a1.x >= b0.x
                && a0.y <= b1.y && a1.y >= b0.y
                && a0.z <= b1.z && a1.z >= b0.z;
        }

    }
}
