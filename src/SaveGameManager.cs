/*
 * Saves and loads game state in numbered slot files under the streaming assets folder, and keeps a
 * directory of slot names and screenshots. GameData is a fixed-layout header whose bytes are
 * copied straight from a file buffer; it records the sizes of a global data block and a cutter
 * data block. SaveGameManager is a persistent singleton: Awake builds an empty directory, Start
 * reads directory.data and picks the slot to retry from, and the save and load calls write or read
 * one slot file. Slot names keep world, date and time on separate lines, and the autosave pickers
 * parse them.
 */
using UnityEngine;
using System;
using System.IO;
using System.Diagnostics;
using I2.Loc;
using System.Runtime.InteropServices;

[StructLayout(LayoutKind.Sequential, Pack = 8)]
public partial struct GameData
{
    private const int SAVE_GAME_VERSION = 1;

    /// <summary>
    /// Marshaled size of this struct; a saved header with a different header_size is rejected, so
    /// adding or reordering fields invalidates older files.
    /// </summary>
    static int SAVE_GAME_HEADER_SIZE = Marshal.SizeOf(typeof(GameData));

    public int version;
    public int header_size;
    public int worldId;
    public int globalDataSize;
    public int cutterDataSize;
    public IntPtr globalData;
    public IntPtr cutterData;
    public WorldData worldData0;
    public WorldData worldData1;
    public WorldData worldData2;
    public WorldData worldData3;
    public WorldData worldData4;
    public WorldData worldData5;
    public WorldData worldData6;

    /// <summary>
    /// Logs a warning and returns false at the first failed check: a version newer than this
    /// runtime (older versions pass), a worldId outside 1 to 7, a header size other than
    /// SAVE_GAME_HEADER_SIZE, or a negative block size.
    /// </summary>
    public bool CheckIntegrity()
    {
        // check save game version
        if (version > SAVE_GAME_VERSION)
        {
            UnityEngine.Debug.LogWarning("SavedGameData version (" + version + " differs from runtime version (" + SAVE_GAME_VERSION);
            return false;
        }

        if (worldId < 1 || worldId > 7)
        {
            UnityEngine.Debug.LogWarning("SavedGameData worldId is inavlid :" + worldId);
            return false;
        }

        // check header size
        if (header_size != SAVE_GAME_HEADER_SIZE)
        {
            UnityEngine.Debug.LogWarning("SavedGameData header_size (" + header_size + " differs from runtime version (" + SAVE_GAME_HEADER_SIZE);
            return false;
        }

        // check data sizes
        if (globalDataSize < 0 || cutterDataSize < 0)
        {
            UnityEngine.Debug.LogWarning("SavedGameData data sizes are invalid: " + globalDataSize + ", " + cutterDataSize);
            return false;
        }

        return true;
    }

    /// <summary>
    /// Copies size bytes from unmanaged memory at source into a new managed array; size 0 gives an
    /// empty array.
    /// </summary>
    public byte[] GetBuffer(int size, IntPtr source)
    {
        byte[] buffer = new byte[size];
        Marshal.Copy(source, buffer, 0, size);
        return buffer;
    }

    public byte[] GetCutterData()
    {
        return GetBuffer(cutterDataSize, cutterData);
    }

    public byte[] GetGlobalData()
    {
        return GetBuffer(globalDataSize, globalData);
    }

    /// <summary>
    /// Records the length and copies the bytes into newly allocated unmanaged memory. For an empty
    /// array only the size becomes 0, and cutterData keeps its previous pointer.
    /// </summary>
    public void SetCutterData(byte[] data)
    {
        cutterDataSize = data.Length;
        if (data.Length > 0)
        {
            cutterData = Marshal.AllocHGlobal(cutterDataSize);
            Marshal.Copy(data, 0, cutterData, data.Length);
        }
    }

    public void SetGlobalData(byte[] data)
    {
        globalDataSize = data.Length;
        if (data.Length > 0)
        {
            globalData = Marshal.AllocHGlobal(globalDataSize);
            Marshal.Copy(data, 0, globalData, data.Length);
        }
    }
}

public class SaveGameManager : MonoBehaviour
{
    /// <summary>
    /// One directory slot: whether a save exists, its multi-line display name, and a 320 by 180
    /// RGB24 thumbnail.
    /// </summary>
    public class DirectoryEntry
    {
        public bool Exist;
        public string Name;
        public Texture2D Screenshot;
    }

    public const int DirectorySize = 8;
    public const int DefaultAutoSaveSlot = 7;
    public const int ScreenShotWidth = 320;
    public const int ScreenShotHeight = 180;
    public delegate void OnUserChanged(int userId);
    public static SaveGameManager Instance;

    private static string[] WorldIdToName = { "temples", "marches", "montagne", "ville", "forest", "neige", "burned" };
    private static string savedGameRootDir = Application.streamingAssetsPath + "/userdata/savegames/";
    public DirectoryEntry[] DirectoryEntries;
    public Texture2D SaveScreenshot;
    public string SaveName;
    public bool Ready;
    public bool SaveDone;
    /// <summary>
    /// Slot offered for loading; Start replaces it with the newest autosave.
    /// </summary>
    public int RetrySlot = DefaultAutoSaveSlot;
    public LoadStatus loadStatus;
    public LoadStatus loadDirectoryStatus;
    /// <summary>
    /// Static, so the last loaded header is shared; a failed load resets it to default values.
    /// </summary>
    public static GameData gameData;

    public static OnUserChanged OnUserChangedEvent;

    public enum LoadStatus
    {
        None,
        Loading,
        Loaded,
        LoadFailed,
    }

    //===============
    public bool SavedGameExists
    {
        get
        {
            foreach (DirectoryEntry entry in DirectoryEntries)
            {
                if (entry.Exist)
                    return true;
            }

            return false;
        }
    }

    public bool AutoSaveExists
    {
        get
        {
            return DirectoryEntries[DefaultAutoSaveSlot] != null && DirectoryEntries[DefaultAutoSaveSlot].Exist;
        }
    }

    //===============

    public static void Create()
    {
        GameObject go = new GameObject("SaveGameManager");
        Instance = go.AddComponent<SaveGameManager>();
        // Keeps the manager alive across scene loads; Instance is assigned here, not in Awake.
        DontDestroyOnLoad(Instance);
    }


    /// <summary>
    /// Rebuilds all eight entries as absent, named "1" to "8", each with a blank screenshot, and
    /// marks the directory as not loaded.
    /// </summary>
    public void ResetDirectory()
    {
        DirectoryEntries = new DirectoryEntry[DirectorySize];
        for (int i = 0; i < DirectorySize; i++)
        {
            DirectoryEntries[i] = new DirectoryEntry();
            DirectoryEntries[i].Name = (i + 1).ToString();
            DirectoryEntries[i].Screenshot = new Texture2D(ScreenShotWidth, ScreenShotHeight, TextureFormat.RGB24, false);
        }
        loadDirectoryStatus = LoadStatus.None;
    }

    /// <summary>
    /// If slot 7 holds a two-line name, returns it at once. Otherwise firstFree ends as the highest
    /// empty index, so any empty slot from 3 to 7 wins. If there is none, returns the oldest
    /// full-data autosave, or 7. Example: slots 6 and 7 empty gives 7; only slot 1 empty gives the
    /// oldest autosave.
    /// </summary>
    public int GetAutoSaveSlotToSave()
    {
        DateTime minTime = DateTime.MaxValue;
        int minSlot = DefaultAutoSaveSlot; // default to last save
        int firstFree = -1;
        int slot = 0;
        foreach (DirectoryEntry entry in DirectoryEntries)
        {
            if (entry.Exist)
            {
                // CreateSaveNameAndScreenshot writes "world, date, time" for manual saves and
                // "label, world, date, time" for autosaves, one item per line.
                string[] lines = entry.Name.Split('\n');
                // override slot 7 as it's already an "standard" autosave
                if (slot == DefaultAutoSaveSlot && lines.Length == 2)
                {
                    // will replace next
                    return slot;
                }

                if (IsAutoSaveWithFullData(lines, slot))
                {
                    // The date and time lines come from the current culture's short date and long
                    // time formats, and Parse reads them with that culture.
                    DateTime dt = DateTime.Parse(lines[2] + " " + lines[3]);
                    if (dt < minTime)
                    {
                        minTime = dt;
                        minSlot = slot;
                    }
                }
            }
            else
            {
                if (slot > firstFree)
                    firstFree = slot;
            }
            slot++;
        }

        if (firstFree >= 3) // at least 3 levels free before reusing autosave
            return firstFree;
        else
            return minSlot;
    }

    /// <summary>
    /// Returns the newest full-data autosave, or slot 7 when none is found; as when saving, slot 7
    /// with a two-line name is returned at once.
    /// </summary>
    public int GetAutoSaveSlotToLoad()
    {
        DateTime maxTime = DateTime.MinValue;
        int maxSlot = DefaultAutoSaveSlot; // default to last save
        int slot = 0;
        foreach (DirectoryEntry entry in DirectoryEntries)
        {
            if (entry.Exist)
            {
                string[] lines = entry.Name.Split('\n');
                // override slot 7 as it's already an "standard" autosave
                if (slot == DefaultAutoSaveSlot && lines.Length == 2)
                {
                    return slot;
                }

                if (IsAutoSaveWithFullData(lines, slot))
                {
                    DateTime dt = DateTime.Parse(lines[2] + " " + lines[3]);
                    if (dt > maxTime)
                    {
                        maxTime = dt;
                        maxSlot = slot;
                    }
                }
            }

            slot++;
        }

        return maxSlot;
    }

    /// <summary>
    /// Full data means four name lines, and either slot 7 or a second line that equals a WorldId
    /// name from None up to, but not including, Max.
    /// </summary>
    private bool IsAutoSaveWithFullData(string[] lines, int slot)
    {
        if (lines.Length == 4)
        {
            if (slot == DefaultAutoSaveSlot)
                return true;

            for (OutcastBridge.WorldId id = OutcastBridge.WorldId.None; id < OutcastBridge.WorldId.Max; id++)
            {
                if (lines[1] == id.ToString())
                    return true;
            }
        }

        return false;
    }

    /// <summary>
    /// Builds SaveName from the current world, date and time, with the localized autosave label in
    /// front when autoSave is set. The screenshot goes into one texture, created on first use and
    /// reused.
    /// </summary>
    public void CreateSaveNameAndScreenshot(bool autoSave=false)
    {
        OutcastBridge.WorldId id = OutcastBridge.Instance.worldId;
        if (id == OutcastBridge.WorldId.Ranzaar2)
            id = OutcastBridge.WorldId.ingame;

        SaveName = autoSave ? LocalizationManager.GetTermTranslation("AutoSaveName") + "\n" : System.String.Empty;
        SaveName += id + "\n" + System.DateTime.Now.ToShortDateString() + "\n" + System.DateTime.Now.ToLongTimeString();

        if (SaveScreenshot == null)
            SaveScreenshot = new Texture2D(ScreenShotWidth, ScreenShotHeight, TextureFormat.RGB24, false);
        Cameraman.Instance.TakeScreenshot(SaveScreenshot);
    }

    /// <summary>
    /// Reads the first sizeof(GameData) bytes of the buffer as the header. It accepts the header
    /// only if CheckIntegrity passes and the buffer holds the header plus both blocks. A null or
    /// short buffer, or any failed check, resets gameData and leaves LoadFailed.
    /// </summary>
    unsafe bool ConvertByteArrayToGameData(byte[] buffer)
    {
        loadStatus = LoadStatus.LoadFailed;

        if (buffer != null && buffer.Length >= sizeof(GameData))
        {
            fixed (byte * p = buffer)
            {
                gameData = *(GameData*)(p);

                // The sum is in long so it cannot wrap: header 100 plus two blocks of
                // 2,000,000,000 is 4,000,000,100, which in int would wrap to a negative number and
                // pass.
                if (gameData.CheckIntegrity() &&
                    (long)gameData.header_size + gameData.globalDataSize + gameData.cutterDataSize <= buffer.Length)
                {
                    // alloc and copy data
                    gameData.AllocAndCopyData(buffer);

                    // ok, let's use cutter data
                    loadStatus = LoadStatus.Loaded;
                    return true;
                }
            }
        }

        gameData = new GameData();
        loadStatus = LoadStatus.LoadFailed;
        return false;
    }


    /// <summary>
    /// Optionally compresses with CLZF2, then stores Base64 strings of at most 150000 source bytes
    /// each as key.data0, key.data1 and so on, plus the sizes and the block count. Example: 400000
    /// bytes become blocks of 150000, 150000 and 100000, so .num is 3. Empty input still records
    /// one block but writes no string.
    /// </summary>
    public void PlayerPrefs_EncodeBase64(string key, byte[] input, bool compress)
    {
        int encodedIndex = 0;
        int blockCount = 0;
        int size = input.Length;
        int encodedSize = 0;
        int compressedSize = 0;
        if (compress)
        {
            input = CLZF2.Compress(input);
            compressedSize = input.Length;
        }
        do
        {
            const int chunkSize = 150000;
            int thisChunkSize = Math.Min(chunkSize, input.Length - encodedIndex);

            if (thisChunkSize > 0)
            {
                var encoded = Convert.ToBase64String(input, encodedIndex, thisChunkSize);
                PlayerPrefs.SetString(key + ".data" + blockCount, encoded);
                encodedIndex += thisChunkSize;
                encodedSize += encoded.Length;
            }
            blockCount++;
        } while (encodedIndex < input.Length);

        PlayerPrefs.SetInt(key + ".size", size);
        PlayerPrefs.SetInt(key + ".compressedSize", compressedSize);
        PlayerPrefs.SetInt(key + ".encodedSize", encodedSize);
        PlayerPrefs.SetInt(key + ".num", blockCount);
    }

    /// <summary>
    /// Joins the decoded blocks in order into a buffer of the compressed size, or the original size
    /// when uncompressed, and decompresses when needed. Missing keys read as 0, so an unknown key
    /// or an empty stored array yields an empty array.
    /// </summary>
    public byte[] PlayerPrefs_DecodeBase64(string key)
    {
        int destSize = PlayerPrefs.GetInt(key + ".size");
        int blockCount = PlayerPrefs.GetInt(key + ".num");
        int compressedSize = PlayerPrefs.GetInt(key + ".compressedSize");
        int encodedSize  = PlayerPrefs.GetInt(key + ".encodedSize");
        if (destSize > 0 && blockCount > 0)
        {
            int destIndex = 0;
            byte[] outputByteArray = new byte[compressedSize > 0 ? compressedSize : destSize];
            for (int i = 0; i < blockCount; i++)
            {
                var input = PlayerPrefs.GetString(key + ".data" + i);
                byte[] decodedBytes = Convert.FromBase64String(input);
                decodedBytes.CopyTo(outputByteArray, destIndex);
                destIndex += decodedBytes.Length;
            }

            if (compressedSize > 0)
            {
                outputByteArray = CLZF2.Decompress(outputByteArray);
            }

            return outputByteArray;
        }

        return new byte[0];
    }

    /// <summary>
    /// Calls to this method are dropped unless the DEBUG_LOG symbol is defined.
    /// </summary>
    [Conditional("DEBUG_LOG")]
    void Log(string msg)
    {
        UnityEngine.Debug.Log(msg);
    }

    public void Awake()
    {
        ResetDirectory();
    }

    public void Start()
    {
        LoadDirectory();
        // Ready is set only after the directory is read and the retry slot is chosen.
        RetrySlot = GetAutoSaveSlotToLoad();
        Ready = true;
    }

    public void Update()
    {

    }

    public void Terminate()
    {
    }

    /// <summary>
    /// Writes GetRawData's bytes to slotN/slotN.data under the root, creating the folders if
    /// needed; SaveDone stays false until the write returns. The parameter hides the static
    /// gameData field.
    /// </summary>
    public void SaveGameData(ref GameData gameData, int slotNum, string saveName)
    {
        SaveDone = false;
        if (!Directory.Exists(savedGameRootDir))
            Directory.CreateDirectory(savedGameRootDir);
        string savePath = savedGameRootDir + "slot" + slotNum + "/";
        if (!Directory.Exists(savePath))
            Directory.CreateDirectory(savePath);
        string filename = savePath + "slot" + slotNum + ".data";
        File.WriteAllBytes(filename, gameData.GetRawData());
        SaveDone = true;
    }

    public bool LoadGameData(int slotNum)
    {
        // A missing slot folder returns false with loadStatus left at None; a missing file is
        // passed on as null and ends as LoadFailed.
        loadStatus = LoadStatus.None;

        string savePath = savedGameRootDir + "slot" + slotNum + "/";
        if (!Directory.Exists(savePath))
            return false;
        string filename = savePath + "slot" + slotNum + ".data";
        return ConvertByteArrayToGameData(File.Exists(filename) ? File.ReadAllBytes(filename) : null);
    }

    public void SaveDirectory()
    {
        if (!Directory.Exists(savedGameRootDir))
            Directory.CreateDirectory(savedGameRootDir);
        string filename = savedGameRootDir + "directory.data";
        // Each entry is written as an exist byte, a name length byte, the UTF-8 name, a screenshot
        // flag byte, then 320*180*3 = 172800 raw RGB24 bytes. The one-byte length limits names to
        // 255 bytes.
        FileStream fs = File.OpenWrite(filename);
        foreach (DirectoryEntry entry in DirectoryEntries)
        {
            fs.WriteByte((byte)(entry.Exist ? 1 : 0));
            byte[] name = System.Text.Encoding.UTF8.GetBytes(entry.Name);
            fs.WriteByte((byte)name.Length);
            fs.Write(name, 0, name.Length);
            fs.WriteByte((byte)(entry.Screenshot != null ? 1 : 0));
            if (entry.Screenshot != null)
                fs.Write(entry.Screenshot.GetRawTextureData(), 0, ScreenShotWidth * ScreenShotHeight * 3);
        }

        fs.Close();

        if (OutcastBridge.Instance != null)
            OutcastBridge.SavedGamesExist(SavedGameExists ? 1 : 0);
    }

    /// <summary>
    /// Reads the SaveDirectory layout into the existing entries, and keeps them unchanged when the
    /// folder or file is absent.
    /// </summary>
    public void LoadDirectory()
    {
        if (!Directory.Exists(savedGameRootDir))
            return;

        string filename = savedGameRootDir + "directory.data";
        if (!File.Exists(filename))
            return;

        FileStream fs = File.OpenRead(filename);
        if (!fs.CanRead)
            return;

        foreach (DirectoryEntry entry in DirectoryEntries)
        {
            // At end of file ReadByte returns -1, so a truncated file marks this entry absent
            // before the size check stops the loop; later entries keep their earlier values.
            entry.Exist = fs.ReadByte() > 0;

            int size = fs.ReadByte();
            if (size < 0) // end of a truncated file
                break;
            byte[] temp_buffer = new byte[size];
            fs.Read(temp_buffer, 0, size);
            entry.Name = System.Text.Encoding.UTF8.GetString(temp_buffer);

            if (fs.ReadByte() != 0)
            {
                size = ScreenShotWidth * ScreenShotHeight * 3;
                temp_buffer = new byte[size];
                fs.Read(temp_buffer, 0, size);
                // The old texture is destroyed before a new one is filled with the stored 172800
                // bytes.
                Destroy(entry.Screenshot);
                entry.Screenshot = new Texture2D(ScreenShotWidth, ScreenShotHeight, TextureFormat.RGB24, false);
                entry.Screenshot.LoadRawTextureData(temp_buffer);
                entry.Screenshot.Apply();
            }
        }

        fs.Close();

        if (OutcastBridge.Instance != null)
            OutcastBridge.SavedGamesExist(SavedGameExists ? 1 : 0);
    }
}
