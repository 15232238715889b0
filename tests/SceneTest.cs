/*
 * Gives every scene test a fresh start. The constructor resets the engine, deletes the userdata
 * folder and clears static HUD, pause and ending flags before building the scene. Parallel runs
 * are disabled because all of this is shared static state. Shortcuts expose the singletons, and
 * SaveGame writes a slot file and directory entry with fixed payloads.
 */
using System.IO;
using UnityEngine;
using UnityEngine.EventSystems;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>Each test starts from a clean world and save folder, with the scene built.</summary>
public abstract class SceneTest
{
    protected SceneTest()
    {
        Engine.Reset();
        string saves = Path.Combine(Application.streamingAssetsPath, "userdata");
        if (Directory.Exists(saves))
            Directory.Delete(saves, true);
        ContextualActionHUDArea.ActionHUDType = ContextualActionHUDArea.Types.Nothing;
        // These statics outlive each test, so they are cleared before the scene is built.
        OutcastBridge.paused = StateMoveBase.InactiveTillQuietInput = TheEnd.GameCompletlyFinished = false;
        Scene.Build();
    }

    protected static HUD Hud => HUD.Instance;
    protected static Actor Cutter => Actor.Cutter;
    protected static MainMenu Menu => MainMenu.Instance;
    protected static SaveGameManager Saves => SaveGameManager.Instance;

    protected static OutcastBridge.cmdHUDStatusUpdate Status() =>
        new OutcastBridge.cmdHUDStatusUpdate { isVisible = true, life = 100, contextualActionIconeId = OutcastBridge.ContextualActionIconeIDs.None1 };

    protected static void Update(OutcastBridge.cmdHUDStatusUpdate status) => Hud.UpdateStatus(ref status, null);

    /// <summary>Runs the menu's fade-in with a pad connected, until a button is selected.</summary>
    protected static void ShowMenu()
    {
        Input.ConnectJoysticks("Xbox Controller");
        // Runs frames until the event system has a selected button.
        Scene.RunUntil(() => EventSystem.current.currentSelectedGameObject != null);
    }

    protected static GameData SaveGame(int slot, OutcastBridge.WorldId world, bool inDirectory = true)
    {
        var data = new GameData { worldId = (int)world };
        data.SetGlobalData(new byte[] { 1, 2, 3 });
        data.SetCutterData(new byte[] { 4, 5 });
        Saves.SaveGameData(ref data, slot, "");
        // With inDirectory false the slot file exists but its directory entry is marked absent.
        Saves.DirectoryEntries[slot].Exist = inDirectory;
        Saves.SaveDirectory();
        return data;
    }

    protected static void Near(float expected, float actual) => Assert.Equal(expected, actual, 0.01f);

    /// <summary>
    /// Unity's Vector3 == allows a tiny tolerance instead of exact equality.
    /// </summary>
    protected static void Near(Vector3 expected, Vector3 actual) => Assert.True(expected == actual, $"expected {expected}, got {actual}");
}
