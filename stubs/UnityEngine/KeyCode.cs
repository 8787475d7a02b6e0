// Plain stand-in for the Unity engine, written for this project from the scripts' calls; not the engine.
namespace UnityEngine
{
    // Numeric values follow Unity's.
    public enum KeyCode
    {
        A = 97, B, C, D, E, F, G, H, I, J, K, L, M, N, O, P, Q, R, S, T, U, V, W, X, Y, Z,
        Mouse0 = 323,
    }
}
