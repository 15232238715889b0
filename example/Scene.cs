// The engine's part of a scene: builds the objects that the game's scene holds, in the order the
// engine wakes them. Each is built inactive, gets the references that the Inspector would set, then
// is activated. Also runs frames and taps buttons for the start and the tests.
using System;
using System.Linq;
using System.Reflection;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public static class Scene
{
    public static void Build()
    {
        Add<EventSystem>();
        Add<InputControler>();
        Add<OutcastBridge>();
        Add<Loader>();
        Add<GUIManager>(gui =>
        {
            gui.EngagementText.AddComponent<Text>();
            gui.OptionsInOutAnimation.gameObject.SetActive(false);
            gui.TelepodMapMarkerMaterials = Placeholders(4, () => new Material());
        });
        Add<MusicManager>(music => music.Tracks = Placeholders(1, () => new AudioClip()));
        Add<ScreenFader>();
        Add<ResolutionManager>();
        Add<PieMenu>();
        Add<MainMenu>(menu =>
        {
            menu.ContinueButton.onClick.AddListener(menu.OnContinueButtonClick);
            menu.NewGameButton.onClick.AddListener(menu.OnNewGameButtonClick);
            menu.LoadButton.onClick.AddListener(menu.OnLoadButtonClick);
            menu.OptionButton.onClick.AddListener(menu.OnOptionsButtonClick);
            menu.QuitButton.onClick.AddListener(menu.OnExitButtonClick);
            menu.SwitchPlayersButton.onClick.AddListener(menu.OnSwitchPlayers);
        });
        Add<HelpButton>(help => help.LinkedButton.onClick.AddListener(help.OnClick));
        Add<ImageViewer>();
        Add<Cameraman>();
        Add<WarmUp>();
        Add<Map>(map =>
        {
            map.gameObject.AddComponent<MeshRenderer>();
            map.SizePerWorld = Placeholders(8, () => new Vector2(1024, 512));
            map.PositionPerWorld = Placeholders(8, () => new Vector3(0, -10, 0));
        });
        Add<HUD>(hud =>
        {
            hud.ContextualActionSprites = Placeholders(3, BlankSprite);
            hud.WeaponSprites = Placeholders(3, BlankSprite);
            WithAnimation(hud.ContextualActionBackground.gameObject).AddComponent<InOutAnimation>();
        });
        Actor.Cutter = new GameObject("Cutter").AddComponent<Actor>();
    }

    /// <summary>
    /// Builds an object with the component inactive, fills its unset references, lets setUp set the
    /// rest, then activates it.
    /// </summary>
    public static T Add<T>(Action<T> setUp = null) where T : Component
    {
        var gameObject = new GameObject(typeof(T).Name, typeof(RectTransform));
        gameObject.SetActive(false);
        T component = gameObject.AddComponent<T>();
        Fill(component);
        setUp?.Invoke(component);
        gameObject.SetActive(true);
        return component;
    }

    /// <summary>
    /// Gives each unset public reference a new child object of the field's type (an animation gets
    /// its GEAnim), or a blank placeholder sprite, material, clip or shader.
    /// </summary>
    public static void Fill(Component component)
    {
        foreach (var field in component.GetType().GetFields(BindingFlags.Public | BindingFlags.Instance))
        {
            Type type = field.FieldType;
            if (field.GetValue(component) != null || field.IsNotSerialized || field.IsDefined(typeof(HideInInspector)))
                continue;
            if (type == typeof(GameObject) || typeof(Component).IsAssignableFrom(type))
            {
                var child = new GameObject(field.Name, typeof(RectTransform));
                child.transform.SetParent(component.transform, false);
                if (type == typeof(InOutAnimation))
                    WithAnimation(child);
                field.SetValue(component, type == typeof(GameObject) ? child : typeof(Transform).IsAssignableFrom(type) ? child.transform : child.AddComponent(type));
            }
            else if (type == typeof(Sprite))
                field.SetValue(component, BlankSprite());
            else if (type == typeof(Material) || type == typeof(AudioClip) || type == typeof(Shader))
                field.SetValue(component, Activator.CreateInstance(type));
        }
    }

    public static GameObject WithAnimation(GameObject gameObject)
    {
        gameObject.AddComponent<GEAnim>();
        return gameObject;
    }

    public static Sprite BlankSprite() => Sprite.Create(new Texture2D(64, 32), new Rect(0, 0, 64, 32), new Vector2(0.5f, 0.5f));

    static T[] Placeholders<T>(int count, Func<T> make) => Enumerable.Range(0, count).Select(_ => make()).ToArray();

    public static void Run(int frames)
    {
        for (int i = 0; i < frames; i++)
            Engine.Frame();
    }

    /// <summary>Runs frames until the condition holds; fails after 1000.</summary>
    public static void RunUntil(Func<bool> condition)
    {
        for (int i = 0; !condition(); i++)
        {
            if (i == 1000)
                throw new TimeoutException("the condition did not come within 1000 frames");
            Engine.Frame();
        }
    }

    /// <summary>Presses the virtual button for one frame, then releases it for one.</summary>
    public static void Tap(string button)
    {
        Input.Press(button);
        Engine.Frame();
        Input.Release(button);
        Engine.Frame();
    }
}
