using UnityEngine;

/// <summary>
/// Marks a prefab that a ClonePooler copies. Each clone knows its pooler, so it can hand itself back.
/// </summary>
public class PooledClone : MonoBehaviour
{
    public ClonePooler clonePooler;

    public void ReturnToPool()
    {
        // Callers deactivate the object themselves. An object that no pooler made has nowhere to
        // go back to.
        if (clonePooler != null)
        {
            clonePooler.ReturnToPool(this);
        }
    }
}
