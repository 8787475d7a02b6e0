// Shared test setup: each test starts from an empty world with its own persistent-data folder.
using System;
using System.IO;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

public abstract class GameTest : IDisposable
{
    protected readonly string DataPath = Path.Combine(Path.GetTempPath(), "gulgor-test-" + Guid.NewGuid().ToString("N"));

    protected GameTest()
    {
        Host.Reset(DataPath);
    }

    public void Dispose()
    {
        Host.Reset();
        try { Directory.Delete(DataPath, true); } catch (IOException) { }
    }

    /// <summary>Makes an object under a parent (or at the root), as a scene would hold it.</summary>
    protected static GameObject Make(string name, GameObject parent = null)
    {
        var go = new GameObject(name);
        if (parent != null) go.transform.SetParent(parent.transform);
        return go;
    }
}
