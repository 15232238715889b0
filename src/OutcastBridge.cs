using UnityEngine;

/// <summary>
/// The bridge between the scripts and the native game engine: the game state the engine hands the
/// scripts, and the commands they exchange.
/// </summary>
public class OutcastBridge : MonoBehaviour
{
    // Ordered as Map.MapNames; GameData.CheckIntegrity accepts 1 to 7.
    public enum WorldId
    {
        None,
        Shamazaar,
        Okasankaar,
        Motazaar,
        Talanzaar,
        Okaar,
        Ranzaar,
        Ranzaar2,
        ingame,     // the name that save names use for Ranzaar2
        Max
    }

    // Guns are ordered as HUD.WeaponSprites.
    public enum ObjectTypes
    {
        NoWeapon,
        AssaultGun,
        SniperGun,
        PistolGun,
        CrossbowGun
    }

    public enum ContextualActions
    {
        None,
        SwimUnderWater
    }

    // Ids from 0 index HUD.ContextualActionSprites; negative ids have no sprite.
    public enum ContextualActionIconeIDs
    {
        None1 = -1,
        Jump,
        Under,
        Dive
    }

    public enum HumanActions
    {
        None,
        Swim,
        Crouch,
        UseBinocular,
        BeSniper
    }

    public struct cmdHUDStatusUpdate
    {
        [System.Flags]
        public enum ArmyFlags
        {
            None = 0
        }

        public int life;                // 0 to 100
        public int airLevel;            // 0 to 100
        public int enphasisLife;
        public int enphasisAirLevel;
        public ContextualActions contextualAction;
        public ContextualActionIconeIDs contextualActionIconeId;
        public ObjectTypes weaponType;
        public int ammoNumber;
        public int weaponLevelNumber;
        public int o2Number;
        public bool isVisible;
        public float cutterReputation;
        public float armyMoney;
        public float armyFood;
        public float armyIridium;
        public float mainProgression;
        public float subProgression;
        public ArmyFlags armyFlags;
    }

    public struct cmdBinocularesUpdate
    {
        public bool xRay;
        public int lockedId;            // -1 when nothing is locked
        public int totalGuards;
    }

    public static OutcastBridge Instance;
    public static bool paused;

    [System.NonSerialized]
    public WorldId worldId;
    [System.NonSerialized]
    public bool IsChangingWorld;

    void Awake()
    {
        Instance = this;
    }

    public static void SavedGamesExist(int exist)
    {
        NativeGameEngine.SavedGamesExist(exist);
    }
}
