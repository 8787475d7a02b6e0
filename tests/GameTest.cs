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
        ResetGameStatics();
    }

    public void Dispose()
    {
        Host.Reset();
        ResetGameStatics();
        try { Directory.Delete(DataPath, true); } catch (IOException) { }
    }

    /// <summary>The game's static state that a test may leave changed: the skill tree, the purchase switch, sign-in, the intro skip.</summary>
    static void ResetGameStatics()
    {
        foreach (var skill in UnlockableSkill.allUnlockableSkills.Values) skill.currentPoints = 0;
        UnlockableSkill.everythinglearned = false;
        Billing.BillingService.TestPurchasesPay = false;
        PlayManager.isAuthenticated = false;
        ContextChanger.noTransition = false;
    }

    /// <summary>Makes an object under a parent (or at the root), as a scene would hold it.</summary>
    protected static GameObject Make(string name, GameObject parent = null)
    {
        var go = new GameObject(name);
        if (parent != null) go.transform.SetParent(parent.transform);
        return go;
    }
}
