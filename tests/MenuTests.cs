/*
 * Walks the main menu through its start-up fade, choosing new game or continue with the pad, the
 * pie-menu load screen, options, help and quit. The asserts check the menu state, the selected
 * button and the world the game then enters. Tests that need a save make it with SaveGame before
 * ShowMenu.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using Xunit;

public class MenuTests : SceneTest
{
    [Fact]
    public void MenuFadesInThenRunsNewGameChosenWithThePad()
    {
        Engine.Frame();
        Assert.True(MusicManager.Instance.MusicAudioSource.isPlaying);
        // On the first frame the music is playing and the screen is still almost fully faded;
        // showing the menu clears the fade.
        Assert.True(ScreenFader.Instance.FadeImage.color.a > 0.9f);
        ShowMenu();
        Assert.Equal(0, ScreenFader.Instance.FadeImage.color.a);
        // With no save, Continue is hidden, Load cannot be used and New Game holds the selection.
        Assert.False(Menu.ContinueButton.gameObject.activeSelf);
        Assert.False(Menu.LoadButton.interactable);
        Assert.Same(Menu.NewGameButton.gameObject, EventSystem.current.currentSelectedGameObject);
        Engine.Frame();
        Assert.True(Menu.PadButtonTransform.gameObject.activeSelf);

        Scene.Tap("Validate");
        // Validate only records the command; the next frame hands it over, and the new game starts
        // in Ranzaar.
        Assert.Equal(MainMenu.Command.NewGame, Menu.CommandForGameManager);
        Engine.Frame();
        Assert.Equal(OutcastBridge.WorldId.Ranzaar, OutcastBridge.Instance.worldId);
        Assert.False(Menu.MenuInOutAnimation.MustBeVisible);
        // The canvas turns off once the out animation ends, yet the menu component itself stays
        // enabled.
        Scene.RunUntil(() => !GUIManager.Instance.MenuCanvas.enabled);
        Assert.True(Menu.isActiveAndEnabled);
    }

    [Fact]
    public void ContinueLoadsTheAutosave()
    {
        SaveGame(SaveGameManager.DefaultAutoSaveSlot, OutcastBridge.WorldId.Okaar);
        ShowMenu();
        Assert.True(Menu.ContinueButton.gameObject.activeSelf);
        Assert.True(Menu.LoadButton.interactable);
        // An autosave in the default slot shows Continue, enables Load and moves the first
        // selection to Continue.
        Assert.Same(Menu.ContinueButton.gameObject, EventSystem.current.currentSelectedGameObject);
        Scene.Tap("Validate");
        Assert.Equal(MainMenu.Command.LoadGame, Menu.CommandForGameManager);
        Engine.Frame();
        Assert.Equal(OutcastBridge.WorldId.Okaar, OutcastBridge.Instance.worldId);
    }

    [Fact]
    public void ValidateIgnoresAButtonThatIsNotInteractable()
    {
        ShowMenu();
        // Load is not interactable here because no save exists, so validating it leaves the main
        // interface in place and never opens the pie menu.
        EventSystem.current.SetSelectedGameObject(Menu.LoadButton.gameObject);
        Scene.Tap("Validate");
        Assert.Equal(MainMenu.States.MainInterface, Menu.State);
        Assert.False(PieMenu.Instance.IsActive);
    }

    [Fact]
    public void LoadGoesThroughThePieMenuBackOrToASlot()
    {
        SaveGame(2, OutcastBridge.WorldId.Motazaar);
        ShowMenu();
        Menu.LoadButton.onClick.Invoke();
        Engine.Frame();
        Assert.True(PieMenu.Instance.IsActive);
        Assert.Equal(MainMenu.States.LoadInterface, Menu.State);
        Assert.False(Menu.MenuInOutAnimation.MustBeVisible);

        // Box 0 backs out: the pie menu closes at this frame's time and the main interface
        // returns. Three frames later the selection goes back to Load.
        PieMenu.Instance.OnBoxSelected(0);
        Assert.False(PieMenu.Instance.IsActive);
        Assert.Equal(Time.time, PieMenu.Instance.LastHideTime);
        Assert.Equal(MainMenu.States.MainInterface, Menu.State);
        Assert.True(Menu.MenuInOutAnimation.MustBeVisible);
        Scene.Run(3);
        Assert.Same(Menu.LoadButton.gameObject, EventSystem.current.currentSelectedGameObject);

        Menu.LoadButton.onClick.Invoke();
        Engine.Frame();
        // Box 3 asks for slot 2, the slot saved above, and the next frame loads its Motazaar
        // world.
        PieMenu.Instance.OnBoxSelected(3);
        Assert.Equal(2, Menu.GameSlotForGameManager);
        Engine.Frame();
        Assert.Equal(OutcastBridge.WorldId.Motazaar, OutcastBridge.Instance.worldId);
    }

    [Fact]
    public void OptionsCloseAppliesTheirSettingsAndExitQuits()
    {
        ShowMenu();
        Menu.OptionButton.onClick.Invoke();
        Assert.Equal(MainMenu.States.OptionInterface, Menu.State);
        Assert.True(GUIManager.Instance.OptionsInOutAnimation.MustBeVisible);
        ResolutionManager.Instance.Width = 1280;
        ResolutionManager.Instance.Height = 720;
        ResolutionManager.Instance.QualityLevel = 2;
        // Closing options applies the resolution and quality held by ResolutionManager, and three
        // frames later the Options button is selected again.
        Menu.OnOptionInterfaceClose();
        Assert.Equal((1280, 720, 2), (Screen.width, Screen.height, QualitySettings.GetQualityLevel()));
        Assert.Equal(MainMenu.States.MainInterface, Menu.State);
        Scene.Run(3);
        Assert.Same(Menu.OptionButton.gameObject, EventSystem.current.currentSelectedGameObject);

        Menu.QuitButton.onClick.Invoke();
        Assert.True(Application.isQuitting);
    }

    [Fact]
    public void AUserChangeRefreshesContinueAndLoad()
    {
        ShowMenu();
        // Marking the autosave entry as existing and raising the user-changed event refreshes the
        // buttons without showing the menu again.
        Saves.DirectoryEntries[SaveGameManager.DefaultAutoSaveSlot].Exist = true;
        SaveGameManager.OnUserChangedEvent(1);
        Assert.True(Menu.ContinueButton.gameObject.activeSelf);
        Assert.True(Menu.LoadButton.interactable);
    }

    [Fact]
    public void HelpShowsKeyboardThenPadSchemeThenGoesBack()
    {
        ShowMenu();
        var viewer = ImageViewer.Instance;
        Scene.Tap("Help");
        Assert.Equal("ControlSchemeKeyboard", viewer.ImageView.sprite.name);
        Assert.False(Menu.MenuInOutAnimation.MustBeVisible);
        Assert.False(HelpButton.Instance.ButtonImage.enabled);

        // Each Cancel steps back: first from the keyboard scheme to the pad scheme, then out of
        // the viewer, which brings back the menu and the help button.
        Scene.Tap("Cancel");
        Assert.Equal("ControlSchemeXbox", viewer.ImageView.sprite.name);
        Scene.Tap("Cancel");
        Assert.False(viewer.ImageView.gameObject.activeSelf);
        Assert.True(Menu.MenuInOutAnimation.MustBeVisible);
        Assert.True(HelpButton.Instance.ButtonImage.enabled);

        HelpButton.Instance.LinkedButton.onClick.Invoke();
        Engine.Frame();
        Assert.Equal("ControlSchemeKeyboard", viewer.ImageView.sprite.name);
    }
}
