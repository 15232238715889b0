/*
 * Exercises the save manager through its public members: the slot directory written, reset and
 * read back on the next frame, the rules for picking autosave slots, binary game data round trips
 * and the rejection of damaged slot files, and chunked PlayerPrefs storage. Every test relies on
 * the base constructor having wiped the save folder and rebuilt the scene. Slot files come from
 * SaveGame, whose fixed payloads the load checks compare against.
 */
using System;
using System.Globalization;
using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;

public class SaveTests : SceneTest
{
    /// <summary>
    /// Builds a four-line name: the word Autosave, then world, date and time. The date and time are
    /// formatted by the current culture, so the expected name always matches whichever culture the
    /// test has set.
    /// </summary>
    static string Autosave(string world, int day)
    {
        var date = new DateTime(2026, 1, day, 10, 0, 0);
        return "Autosave\n" + world + "\n" + date.ToShortDateString() + "\n" + date.ToLongTimeString();
    }

    [Fact]
    public void DirectoryIsSavedAndLoadedAtStartWithTheRetrySlot()
    {
        // Slot 2 is used so RetrySlot can later be checked against it. The screenshot buffer is
        // 320 × 180 × 3 = 172800 bytes, all 7, so byte 1000 must read back as 7.
        var entry = Saves.DirectoryEntries[2];
        entry.Exist = true;
        entry.Name = Autosave("Okaar", 3);
        entry.Screenshot.LoadRawTextureData(Enumerable.Repeat((byte)7, 320 * 180 * 3).ToArray());
        Saves.SaveDirectory();
        Assert.Equal(1, NativeGameEngine.SavedGamesExistFlag);

        // After the reset, each slot name falls back to its one-based number, so slot 2 reads "3".
        // Nothing counts as saved until a frame reads the directory back.
        Saves.ResetDirectory();
        Assert.False(Saves.SavedGameExists);
        Assert.Equal("3", Saves.DirectoryEntries[2].Name);
        // One frame is enough for the directory to load and Ready to turn true.
        Engine.Frame();
        Assert.True(Saves.Ready);
        Assert.Equal(Autosave("Okaar", 3), Saves.DirectoryEntries[2].Name);
        Assert.Equal(7, Saves.DirectoryEntries[2].Screenshot.GetRawTextureData()[1000]);
        Assert.Equal("1", Saves.DirectoryEntries[0].Name);
        Assert.Equal(2, Saves.RetrySlot);
        Assert.False(Saves.AutoSaveExists);
    }

    [Fact]
    public void DirectoryKeepsNamesOfACultureWithNonAsciiTimes()
    {
        var culture = CultureInfo.CurrentCulture;
        // The culture is a process-wide static, so the finally block restores it even when an
        // assertion fails.
        CultureInfo.CurrentCulture = new CultureInfo("ko-KR");
        try
        {
            Saves.DirectoryEntries[7].Exist = true;
            Saves.DirectoryEntries[7].Name = Autosave("Okaar", 3);
            Saves.SaveDirectory();
            Saves.ResetDirectory();
            Engine.Frame();
            Assert.True(Saves.Ready);
            Assert.Equal(Autosave("Okaar", 3), Saves.DirectoryEntries[7].Name);
        }
        finally
        {
            CultureInfo.CurrentCulture = culture;
        }
    }

    [Fact]
    public void SaveNamesHoldTheWorldDateAndTimeAndTheNewestAutosaveLoads()
    {
        Engine.Frame();
        OutcastBridge.Instance.worldId = OutcastBridge.WorldId.Ranzaar2;
        // Passing true gives an autosave name; for this world its second line is "ingame".
        Saves.CreateSaveNameAndScreenshot(true);
        Assert.Equal(new[] { "Autosave", "ingame" }, Saves.SaveName.Split('\n').Take(2));
        Assert.Equal(320, Saves.SaveScreenshot.width);
        Saves.DirectoryEntries[4].Exist = true;
        Saves.DirectoryEntries[4].Name = Saves.SaveName;
        // Slot 4 is the only existing autosave, so it is the one to load.
        Assert.Equal(4, Saves.GetAutoSaveSlotToLoad());

        // Without the flag the Autosave line is dropped, leaving three lines.
        Saves.CreateSaveNameAndScreenshot();
        Assert.Equal(3, Saves.SaveName.Split('\n').Length);
    }

    // Slots: "-" empty, "m" a manual save, "2" a two-line name, "aN" an Okaar autosave of day N,
    // "xN" a four-line name of no world, of day N.
    [Theory]
    [InlineData("m m m m m m m 2", 7, 7)]
    [InlineData("- m m - m m m m", 3, 7)]
    [InlineData("- - - a3 a1 a2 m m", 4, 3)]
    [InlineData("- - - a5 x9 m m x1", 7, 3)]
    [InlineData("m m m m m m m m", 7, 7)]
    public void AutosaveSlotsFollowTheirRules(string slots, int toSave, int toLoad)
    {
        var codes = slots.Split(' ');
        for (int i = 0; i < codes.Length; i++)
        {
            var entry = Saves.DirectoryEntries[i];
            // "-" keeps the slot's current name, so only Exist changes for an empty slot.
            entry.Exist = codes[i] != "-";
            entry.Name = codes[i] switch
            {
                "m" => "Okaar\n1/1/2026\n10:00:00",
                "2" => "Autosave\nOkaar",
                "-" => entry.Name,
                _ => Autosave(codes[i][0] == 'a' ? "Okaar" : "Nowhere", int.Parse(codes[i].Substring(1))),
            };
        }
        // For "- - - a3 a1 a2 m m", saving picks slot 4, the day-1 autosave, and loading picks
        // slot 3, the day-3 one.
        Assert.Equal(toSave, Saves.GetAutoSaveSlotToSave());
        Assert.Equal(toLoad, Saves.GetAutoSaveSlotToLoad());
    }

    [Fact]
    public void GameDataRoundTripsThroughTheSlotFile()
    {
        // The slot file holds global data {1, 2, 3} and cutter data {4, 5}; clearing gameData
        // first proves the load refills it.
        SaveGame(1, OutcastBridge.WorldId.Okaar);
        Assert.True(Saves.SaveDone);
        SaveGameManager.gameData = new GameData();
        Assert.True(Saves.LoadGameData(1));
        Assert.Equal(SaveGameManager.LoadStatus.Loaded, Saves.loadStatus);
        var loaded = SaveGameManager.gameData;
        Assert.Equal((int)OutcastBridge.WorldId.Okaar, loaded.worldId);
        Assert.Equal(new byte[] { 1, 2, 3 }, loaded.GetGlobalData());
        Assert.Equal(new byte[] { 4, 5 }, loaded.GetCutterData());

        // Slot 5 was never written, so the load fails with status None rather than LoadFailed.
        Assert.False(Saves.LoadGameData(5));
        Assert.Equal(SaveGameManager.LoadStatus.None, Saves.loadStatus);
    }

    // Header ints: version at 0, header_size at 4, worldId at 8, globalDataSize at 12,
    // cutterDataSize at 16. Offset -1 cuts the file's last byte; -20 leaves 40 bytes, less than a header.
    [Theory]
    [InlineData(0, 2)]
    [InlineData(8, 0)]
    [InlineData(8, 8)]
    [InlineData(4, 40)]
    [InlineData(12, -1)]
    [InlineData(16, -1)]
    [InlineData(12, 4)]
    [InlineData(-1, 0)]
    [InlineData(-20, 0)]
    public void LoadRejectsABadHeaderOrAShortBuffer(int offset, int value)
    {
        SaveGame(1, OutcastBridge.WorldId.Okaar);
        string file = Path.Combine(Application.streamingAssetsPath, "userdata/savegames/slot1/slot1.data");
        byte[] bytes = File.ReadAllBytes(file);
        // Negative offsets truncate the file. Otherwise value's four bytes, in platform byte
        // order, overwrite the header int at offset.
        if (offset < 0)
            Array.Resize(ref bytes, offset == -1 ? bytes.Length - 1 : 40);
        else
            BitConverter.GetBytes(value).CopyTo(bytes, offset);
        File.WriteAllBytes(file, bytes);

        Assert.False(Saves.LoadGameData(1));
        Assert.Equal(SaveGameManager.LoadStatus.LoadFailed, Saves.loadStatus);
        // A rejected file leaves gameData's worldId at 0.
        Assert.Equal(0, SaveGameManager.gameData.worldId);
    }

    [Fact]
    public void PlayerPrefsDataRoundTripsInChunksWithOrWithoutCompression()
    {
        // 400000 seeded random bytes barely compress and give 3 stored chunks; the fixed seed
        // keeps the run repeatable.
        var data = new byte[400000];
        new System.Random(1).NextBytes(data);
        data[0] = 9;
        Saves.PlayerPrefs_EncodeBase64("raw", data, false);
        Assert.Equal(3, PlayerPrefs.GetInt("raw.num"));
        Assert.Equal(data, Saves.PlayerPrefs_DecodeBase64("raw"));

        var text = new byte[400000];
        // An all-zero buffer compresses well below 150000 bytes, so the compressed path is taken.
        Saves.PlayerPrefs_EncodeBase64("packed", text, true);
        Assert.InRange(PlayerPrefs.GetInt("packed.compressedSize"), 1, 150000);
        Assert.Equal(text, Saves.PlayerPrefs_DecodeBase64("packed"));
    }

    [Fact]
    public void PlayerPrefsDataOfNothingIsEmpty()
    {
        // Even empty input stores one chunk, and a key that was never written decodes to an empty
        // array.
        Saves.PlayerPrefs_EncodeBase64("empty", new byte[0], true);
        Assert.Equal(1, PlayerPrefs.GetInt("empty.num"));
        Assert.Empty(Saves.PlayerPrefs_DecodeBase64("empty"));
        Assert.Empty(Saves.PlayerPrefs_DecodeBase64("missing"));
    }
}
