// The library calls: JSON tables, Encrypt, Crc32, RNG, the Json examples, iAudio, PlayCameraCtrl.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;
using Newtonsoft.Json;
using Newtonsoft.Json.Bson;
using RenleRa.Json.Examples;
using UnityEngine;
using Xunit;

public class LibraryTests
{
    /// <summary>
    /// Gives each test a new empty data folder and resets the engine state onto it, so prefs and
    /// files from other tests do not carry over.
    /// </summary>
    static string Fresh() { string dir = TestHost.NewDataDir(); StandInEngine.Reset(dir); return dir; }

    [Fact] // List<X> and Dictionary<K,V> are stored under X and V
    public void JsonTable_SavesAndLoads_ThroughPrefsFolderTextAndResources()
    {
        string dir = Fresh();
        // Newtonsoft writes the unset pay list as null, and the fields appear in the order pay,
        // level, exp.
        JsonTable<List<LevelTables>>.SavePlayerPrefab(new List<LevelTables> { new LevelTables { level = 3, exp = 900, bets = new List<ulong> { 10 } } });
        Assert.StartsWith("[{\"pay\":null,\"level\":3,\"exp\":900,", PlayerPrefs.GetString("LevelTables"));
        StandInEngine.Reset(dir); // a restart reads the prefs file again
        Assert.Equal(900ul, JsonTable<List<LevelTables>>.LoadPlayerPrefab()[0].exp);

        // SaveStreamPath writes "ShopTable.txt", named after the value type, into the given
        // folder, and LoadStreamPath reads it back from there.
        JsonTable<Dictionary<string, ShopTable>>.SaveStreamPath(new Dictionary<string, ShopTable> { ["A"] = new ShopTable { value = 5 } }, dir);
        Assert.True(File.Exists(Path.Combine(dir, "ShopTable.txt")));
        Assert.Equal(5ul, JsonTable<Dictionary<string, ShopTable>>.LoadStreamPath(dir)["A"].value);

        // The JSON string key "7" loads as the int key 7; y(1) gives 2 from columns [0,2].
        Assert.Equal(2, JsonTable<Dictionary<int, PayLinesTables>>.LoadDataText("{\"7\":{\"columns\":[0,2]}}")[7].y(1));
        // LoadDataPath reads the "Tables" resource with a null name and finds the same ITEM_001
        // entry that ShopTable.GetTable returns.
        Assert.Equal("$0.99", JsonTable<Dictionary<string, ShopTable>>.LoadDataPath("Tables", null)["ITEM_001"].price);
        Assert.Equal("$0.99", ShopTable.GetTable("ITEM_001").price);
    }

    [Fact] // rule: a missing or empty table gives null
    public void JsonTable_MissingOrEmptyTable_GivesNull()
    {
        string dir = Fresh();
        Assert.Null(JsonTable<List<LevelTables>>.LoadPlayerPrefab());
        PlayerPrefs.SetString("LevelTables", "");
        // An empty prefs string, an empty file, empty text and non-JSON text each give null
        // instead of throwing.
        Assert.Null(JsonTable<List<LevelTables>>.LoadPlayerPrefab());
        Assert.Null(JsonTable<List<LevelTables>>.LoadStreamPath(dir));
        File.WriteAllText(Path.Combine(dir, "LevelTables.txt"), "");
        Assert.Null(JsonTable<List<LevelTables>>.LoadStreamPath(dir));
        Assert.Null(JsonTable<List<LevelTables>>.LoadDataText(""));
        Assert.Null(JsonTable<List<LevelTables>>.LoadDataText("not json"));
        Assert.Null(JsonTable<List<LevelTables>>.LoadDataPath("Tables", "Missing"));
        // Load reports an empty TextAsset with false.
        Assert.False(new SuppliedTables().Load(new TextAsset("")));
    }

    [Fact] // each table's CreateJsonFile writes its sample into the folder
    public void CreateJsonFile_WritesEachTablesSample()
    {
        string dir = Path.Combine(Fresh(), "samples");
        new StageTable().CreateJsonFile(dir);
        new ShopTable().CreateJsonFile(dir);
        new LocalizationTable().CreateJsonFile(dir);
        new SuppliedTables().CreateJsonFile(dir);
        new PayLinesTables().CreateJsonFile(dir);
        new PayOutTables().CreateJsonFile(dir);
        new LevelTables().CreateJsonFile(dir);
        // The ordinal sort keeps the expected order independent of culture; exactly seven names
        // means each CreateJsonFile wrote one file named after its type.
        Assert.Equal(new[] { "LevelTables.txt", "LocalizationTable.txt", "PayLinesTables.txt", "PayOutTables.txt", "ShopTable.txt", "StageTable.txt", "SuppliedTables.txt" },
            Directory.GetFiles(dir).Select(Path.GetFileName).OrderBy(n => n, StringComparer.Ordinal));
        var stage = JsonTable<Dictionary<string, StageTable>>.LoadStreamPath(dir)["ITEM_001"];
        Assert.Equal((10, "stage", false), (stage.level, stage.stageName, stage.open));
        Assert.Equal(1000000ul, JsonTable<Dictionary<string, ShopTable>>.LoadStreamPath(dir)["ITEM_001"].value);
        Assert.Equal("Playing50 lines - Good Luck!", JsonTable<Dictionary<string, LocalizationTable>>.LoadStreamPath(dir)["INFO_001"].msg);
        Assert.Equal(new[] { 1, 1, 1, 2, 2, 2, 3, 3, 3 }, JsonTable<Dictionary<int, SuppliedTables>>.LoadStreamPath(dir)[0].Supplieds);
        Assert.Equal(new[] { 1, 1, 1 }, JsonTable<Dictionary<int, PayLinesTables>>.LoadStreamPath(dir)[0].columns);
        var pay = JsonTable<Dictionary<string, PayOutTables>>.LoadStreamPath(dir)["Q"];
        // The Q entry has three pays; for index 0 the normal frequency is 100 and the free-spin
        // frequency is 200.
        Assert.Equal((3, 100, 200), (pay.pays.Count, pay.GetFrequncy_Normal(0), pay.GetFrequncy_FreeSpin(0)));
        var level = JsonTable<List<LevelTables>>.LoadStreamPath(dir).Single();
        Assert.Equal((1, 500ul, 100000, 2000ul), (level.level, level.exp, level.reward, level.max_bet));
    }

    [Fact] // an empty text throws
    public void Encrypt_RoundTrips_AndRefusesEmptyText()
    {
        string a = Encrypt.encrypt("credits=1000"), b = Encrypt.encrypt("credits=1000");
        Assert.NotEqual(a, b); // a fresh IV leads each cipher text
        // The 12-byte text pads to a single 16-byte block behind a 16-byte IV.
        Assert.Equal(32, Convert.FromBase64String(a).Length); // IV + one block
        Assert.Equal("credits=1000", Encrypt.decrypt(a));
        // Both directions throw ArgumentNullException for an empty string, not only for null.
        Assert.Throws<ArgumentNullException>(() => Encrypt.encrypt(""));
        Assert.Throws<ArgumentNullException>(() => Encrypt.decrypt(""));
    }

    [Fact]
    public void Crc32_OfBytesAndOfAFile_IsTheStandardCheckValue()
    {
        var crc = new Crc32();
        byte[] data = Encoding.ASCII.GetBytes("123456789");
        // 0xCBF43926 is the well-known CRC-32 check value for ASCII "123456789", and
        // ComputeChecksumBytes gives the same value least significant byte first.
        Assert.Equal(0xCBF43926u, crc.ComputeChecksum(data));
        Assert.Equal(new byte[] { 0x26, 0x39, 0xF4, 0xCB }, crc.ComputeChecksumBytes(data));
        string file = Path.Combine(TestHost.NewDataDir(), "check.bin");
        File.WriteAllBytes(file, data);
        Assert.Equal(0xCBF43926u, crc.GetCRC32(file));
    }

    [Fact] // each generator gives min..max-1, never max
    public void RNG_RangesOfTheThreeGenerators_NeverReachMax()
    {
        Fresh();
        // Each generator makes 2000 draws over 3..7, and the distinct results must be exactly 3,
        // 4, 5 and 6: 7 never appears and every lower value does.
        foreach (pRNGs g in Enum.GetValues(typeof(pRNGs)))
            Assert.Equal(new uint[] { 3, 4, 5, 6 }, Enumerable.Range(0, 2000).Select(_ => RNGManager.getRandomRange(g, 3, 7)).Distinct().OrderBy(v => v));
        // Range(-5, 10) is -5 through 4, so 5 is never drawn.
        Assert.Equal(Enumerable.Range(-5, 10), Enumerable.Range(0, 2000).Select(_ => RNCrypto.GetRandomIntBetween(-5, 5)).Distinct().OrderBy(v => v));
    }

    [Fact] // the samples log the list count and, after BSON, the string; the logged BSON holds the model
    public void JsonExamples_RoundTripTheSimpleModel()
    {
        Fresh();
        var log = new StringWriter();
        var stderr = Console.Error;
        // The samples' log lines go to Console.Error; the finally restores the old writer even if
        // a sample throws.
        Console.SetError(log);
        try { new JNSimpleObjectSample().Sample(); new JNBsonSample().Sample(); }
        finally { Console.SetError(stderr); }
        var lines = log.ToString().Split(Environment.NewLine).Where(l => l.StartsWith("[Log] ")).Select(l => l.Substring(6)).ToList();
        Assert.Equal(("4", "Simple Object"), (lines[0], lines[2]));
        var model = new JsonSerializer().Deserialize<JNSimpleObjectModel>(new BsonReader(new MemoryStream(Convert.FromBase64String(lines[1]))));
        Assert.Equal((5, 4.98f, "4 7 25 34"), (model.IntValue, model.FloatValue, string.Join(" ", model.IntList)));
    }

    [Fact] // a category keeps its own volume apart from the global one
    public void iAudio_SoundOnOffAndToggle_GloballyAndByCategory()
    {
        TestHost.Start("game");
        var audio = iAudio.Instance;
        Assert.True(audio.IsActiveSound() && audio.IsActiveFX);
        audio.SetActiveSound(false);
        // Without a category, SetActiveSound(false) sets the global volume to 0 and leaves the FX
        // category on.
        Assert.Equal((0f, false, true), (AudioController.GetGlobalVolume(), audio.IsActiveSound(), audio.IsActiveSound("FX")));
        audio.ToggleSound();
        Assert.Equal(1f, AudioController.GetGlobalVolume());
        audio.SetActiveSound(false, "FX");
        // With a category, only that category's volume drops to 0 while the global sound stays on.
        Assert.Equal((0f, true, false), (AudioController.GetCategoryVolume("FX"), audio.IsActiveSound(), audio.IsActiveSound("FX")));
        AudioController.SetCategoryVolume("FX", 0.5f);
        audio.ToggleSound("FX"); // 0.5 counts as on
        Assert.Equal(0f, AudioController.GetCategoryVolume("FX"));
        // A second toggle restores the FX category to 1; the global volume is still 1.
        audio.ToggleSound("FX");
        Assert.Equal((1f, 1f), (AudioController.GetCategoryVolume("FX"), AudioController.GetGlobalVolume()));
    }

    [Fact] // the play scene's Main Camera punches and shakes, then rests where it was
    public void PlayCamera_PunchesAndShakes_ThenRests()
    {
        var host = TestHost.Start("game");
        host.Wait(2);
        var camera = PlayCameraCtrl.Instance.transform;
        Assert.Equal("Main Camera", camera.name);
        Vector3 rest = camera.position;
        // Swing steps 60 frames per second of the given time and returns the largest distance of
        // the camera from its rest position.
        float Swing(float seconds) { float most = 0; for (int i = 0; i < seconds * 60; i++) { host.Frame(); most = Math.Max(most, (float)Math.Sqrt((camera.position - rest).sqrMagnitude)); } return most; }

        PlayCameraCtrl.Instance.DoPunchCamera(0.5f, 1f);
        // A punch of 1 over 0.5 s peaks between 0.3 and 1 within 0.6 s and then returns exactly to
        // rest.
        Assert.InRange(Swing(0.6f), 0.3f, 1f);
        Assert.Equal(rest, camera.position);
        PlayCameraCtrl.Instance.DoShakeCamera(0.5f, 1f, 0.2f);
        Assert.Equal(0f, Swing(0.15f)); // the delay
        // The camera moves in the 0.1 s after the delay.
        Assert.InRange(Swing(0.1f), 0.01f, 1.5f);
        PlayCameraCtrl.Instance.DoPunchCamera(0.3f, 0.5f); // stops the shake mid-way
        Swing(0.4f);
        // The camera ends exactly at rest although the shake was cut short.
        Assert.Equal(rest, camera.position);
    }
}
