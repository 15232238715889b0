/*
 * Polls the main menu each frame and runs its chosen command once per change. A command either
 * loads the save in the menu's slot or creates fresh game data, and then sets the bridge's world
 * from it. Awake creates the save manager, so SaveGameManager.Instance exists before the first
 * Update reads Ready.
 */
using UnityEngine;

/// <summary>
/// The game manager: starts the program's managers and runs the command chosen in the main menu.
/// </summary>
public class Loader : MonoBehaviour
{
    public class PackLoader
    {
        public bool LoadingPack;
    }

    public static Loader Instance;

    public GameObject LoadingEffectRoot;

    [System.NonSerialized]
    public PackLoader PackLoading = new PackLoader();
    [System.NonSerialized]
    public bool GameInitialized;

    private MainMenu.Command mCommandRun;

    void Awake()
    {
        Instance = this;
        SaveGameManager.Create();
    }

    void Update()
    {
        GameInitialized = SaveGameManager.Instance.Ready;

        // Each command runs once; the menu sets None again when it shows.
        MainMenu.Command command = MainMenu.Instance.CommandForGameManager;
        // mCommandRun also records None, so once the menu resets to None, choosing the same
        // command again runs it again; a command held over many frames runs only on the first.
        if (command != mCommandRun)
        {
            mCommandRun = command;
            if (command != MainMenu.Command.None)
                RunCommand(command);
        }
    }

    void RunCommand(MainMenu.Command command)
    {
        PackLoading.LoadingPack = true;
        OutcastBridge.Instance.IsChangingWorld = true;

        if (command == MainMenu.Command.LoadGame)
        {
            // When loading fails, neither gameData's world nor the bridge's worldId is set here.
            if (SaveGameManager.Instance.LoadGameData(MainMenu.Instance.GameSlotForGameManager))
                OutcastBridge.Instance.worldId = (OutcastBridge.WorldId)SaveGameManager.gameData.worldId;
        }
        else
        {
            // Every command other than LoadGame starts a new game: fresh data, with Ranzaar stored
            // in both the save data and the bridge so that they agree.
            SaveGameManager.gameData = new GameData();
            SaveGameManager.gameData.worldId = (int)OutcastBridge.WorldId.Ranzaar;
            OutcastBridge.Instance.worldId = OutcastBridge.WorldId.Ranzaar;
        }

        PackLoading.LoadingPack = false;
        OutcastBridge.Instance.IsChangingWorld = false;
    }

    public void Quit()
    {
        Application.Quit();
    }
}
