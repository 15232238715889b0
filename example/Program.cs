// The start: does the engine's part. Builds the scene, runs frames and plays the game's flow as a
// player would, printing each step it sees.
using System;
using UnityEngine;
using UnityEngine.EventSystems;

// Waits only until something is selected in the event system, because the print below reads the
// selected object's name; that selection stands in here for the menu having finished showing.
Scene.Build();
Input.ConnectJoysticks("Xbox Controller");
Console.WriteLine($"Main menu: {MainMenu.Instance.State}, fading in");

Scene.RunUntil(() => EventSystem.current.currentSelectedGameObject != null);
Console.WriteLine($"Main menu shown: Continue {(MainMenu.Instance.ContinueButton.gameObject.activeSelf ? "shown" : "hidden")}, "
                  + $"Load {(MainMenu.Instance.LoadButton.interactable ? "enabled" : "disabled")}, "
                  + $"music {(MusicManager.Instance.MusicAudioSource.isPlaying ? "playing" : "silent")}, "
                  + $"selected {EventSystem.current.currentSelectedGameObject.name}");

Scene.Tap("Validate");
Console.WriteLine($"Validate pressed: command {MainMenu.Instance.CommandForGameManager}, state {MainMenu.Instance.State}");

// The Loader turns the chosen command into a world. Any command other than LoadGame gives Ranzaar.
// LoadGame gives the saved world when the slot loads, and a failed load leaves worldId unchanged.
Scene.RunUntil(() => OutcastBridge.Instance.worldId != OutcastBridge.WorldId.None);
Console.WriteLine($"Loader ran the command: world {OutcastBridge.Instance.worldId}");

var mapRenderer = Map.Instance.GetComponent<MeshRenderer>();
// In the stub, Renderer.material is a plain field that stays null until something assigns it, so
// this waits for the map to be given a material.
Scene.RunUntil(() => mapRenderer.material != null);
Console.WriteLine($"Map loaded: material {mapRenderer.material.name}, scale {Map.Instance.transform.localScale}");

// As the native game engine would: one status for the HUD.
var status = new OutcastBridge.cmdHUDStatusUpdate
{
    isVisible = true,
    life = 20,
    weaponType = OutcastBridge.ObjectTypes.AssaultGun,
    ammoNumber = 30,
    weaponLevelNumber = 2,
    contextualActionIconeId = OutcastBridge.ContextualActionIconeIDs.None1,
};
HUD.Instance.UpdateStatus(ref status, null);
// One frame sends Start, Update, LateUpdate and OnGUI and steps coroutines, so whatever the HUD
// does each frame with the status has run before its fields are read.
Engine.Frame();
var hud = HUD.Instance;
Console.WriteLine($"HUD status: shown {hud.StatusGameObject.activeSelf}, life bar {hud.LifeBarImage.fillAmount:0.00}"
                  + $" (blinking {hud.LifeBarBlinkImagesColor.enabled}), weapon icon {hud.WeaponImage.gameObject.activeSelf},"
                  + $" level \"{hud.WeaponLevelText.text.Trim()}\", ammo {hud.AmmoText.text}");

Loader.Instance.Quit();
Console.WriteLine($"Quit: {Application.isQuitting}");
// The exit code is 0 only when Quit reached Application.Quit and that set isQuitting.
return Application.isQuitting ? 0 : 1;
