using System;
using System.IO;
using HarmonyLib;
using HospitalFixMod;
using Script.LevelApplication.Events;
using Script.LevelApplication.LoadGame;
using Script.LevelApplication.SaveGame;
using Script.Players;
using Script.Players.Construction;
using Script.Players.Construction.Bonuses;
using Script.Players.Construction.Buildings;
using Server.Shared.State;
using Server.Shared.State.Levels;
using TMPro;
using UnityEngine;
using UnityEngine.AzureSky;
using Xunit;

// The tests share the mod's static state and the scene, so they run one at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// The jobs of the mod, run as the loader and the game join it on the stand-ins: the plugin is
/// loaded once, since a second load would run every postfix twice.
/// </summary>
public class HospitalFixTests
{
    /// <summary>
    /// The relative path matches the one BasePlugin builds from the GUID, so the tests must run
    /// from the same working folder.
    /// </summary>
    private const string ConfigPath = "BepInEx/config/com.weldara.hospitalfix.cfg";
    /// <summary>
    /// This initializer runs before the static constructor body, but ConfigFile only keeps the path
    /// until Bind is called, so the deletion below still takes effect before Load binds.
    /// </summary>
    private static readonly ModMain Plugin = new ModMain();
    private static readonly string StartOutput;
    private static readonly TMP_Text DayLabel;

    /// <summary>
    /// Starts the plugin with no config file yet, and makes the day label.
    /// </summary>
    static HospitalFixTests()
    {
        // With no file, each Bind finds no key and writes the setting's description and default,
        // which the first test reads back.
        if (File.Exists(ConfigPath))
        {
            File.Delete(ConfigPath);
        }
        // ManualLogSource prints to the console, so capturing the console is how the log lines are
        // read.
        StartOutput = Capture(Plugin.Load);
        // The path must match Program's exactly, since the scene looks objects up by their full
        // path.
        DayLabel = new GameObject("Canvas/Ship/ShipScreen/ResourcePanel/DateTimePanel/DateTimeLayoutGroup/DayText (TMP)")
            .AddComponent<TMP_Text>();
    }

    /// <summary>
    /// Runs <paramref name="action"/> and returns what it printed.
    /// </summary>
    private static string Capture(Action action)
    {
        var original = Console.Out;
        var output = new StringWriter();
        Console.SetOut(output);
        try
        {
            action();
        }
        finally
        {
            // Restored in finally so that a failing action does not leave the console redirected
            // for later tests.
            Console.SetOut(original);
        }
        return output.ToString();
    }

    /// <summary>
    /// A ship whose hospital stands at level 2, with another kind of bonus before its beds and a
    /// level 1 of one bed, seen by the game's recount.
    /// </summary>
    private static Ship SeenShip(int injured, int sick, int beds)
    {
        var hospital = new HospitalBuilding { CurrentLevel = 2 };
        hospital.Levels[1] = new BuildingLevel { Bonuses = { new HospitalSettings(1) } };
        // The plain bonus listed first and level 1's single bed let the bed test show that beds
        // come from the HospitalSettings bonus at the current level, not from the first bonus or
        // another level.
        hospital.Levels[2] = new BuildingLevel { Bonuses = { new BuildingBonus(), new HospitalSettings(beds) } };
        var ship = new Ship { InjuryPeople = injured, SickPeople = sick, Buildings = new ShipBuildings { Hospital = hospital } };
        // NewDay is given no ship, so the changes checked later can reach the newest ship only
        // through this call.
        ship.RecalculateWorkPeople();
        return ship;
    }

    /// <summary>
    /// Shows <paramref name="label"/> as the day and begins a new day; returns what the mod printed.
    /// </summary>
    private static string NewDay(string label, int interval = 3, int batch = 1)
    {
        // Both settings are static and shared, so every call sets them to stop one test's values
        // from leaking into the next.
        ModMain.DaysToConvertConfig.Value = interval;
        ModMain.ConvertBatchSizeConfig.Value = batch;
        DayLabel.text = label;
        return Capture(new NewDayEvent().Invoke);
    }

    [Fact]
    public void StartWritesTheSettingsAndUsesAnEditedValueAtTheNextStart()
    {
        Assert.Contains("[Info:Hospital Fix] Starting Hospital Fix Mod...", StartOutput);
        Assert.Contains("[Info:Hospital Fix] Harmony patches applied successfully!", StartOutput);
        Assert.Same(Plugin, ModMain.Instance);
        var config = File.ReadAllText(ConfigPath);
        Assert.Contains("## The transfer will take place on an in-game day divisible by this number.", config);
        Assert.Contains("ConversionInterval = 3", config);
        Assert.Contains("## Number of injured patients transferred from ICU to hospital wards per conversion day.", config);
        Assert.Contains("ConversionBatchSize = 1", config);

        File.WriteAllText(ConfigPath, config.Replace("ConversionInterval = 3", "ConversionInterval = 5"));
        // Removes the existing patches before the second load, so each postfix runs once and not
        // twice.
        new Harmony("com.weldara.hospitalfix").UnpatchAll("com.weldara.hospitalfix");
        Capture(new ModMain().Load);
        // The batch size stays 1 because only the interval line was edited.
        Assert.Equal(5, ModMain.DaysToConvertConfig.Value);
        Assert.Equal(1, ModMain.ConvertBatchSizeConfig.Value);
    }

    [Fact]
    public void NewDayMovesTheSmallestOfBatchInjuredAndFreeBedsOnlyOnAnIntervalDay()
    {
        var ship = SeenShip(injured: 4, sick: 3, beds: 5);

        // Day 7 is not a multiple of 3, so nothing moves.
        Assert.Contains("This isn't the day; maybe tomorrow.", NewDay("Day 7", batch: 3));
        Assert.Equal((4, 3), (ship.InjuryPeople, ship.SickPeople));

        // Day 6 is a multiple of 3: the free beds are 5 − 3 = 2, and the smallest of batch 3,
        // injured 4 and free beds 2 is 2, so injured goes to 2 and sick to 5.
        var output = NewDay("Day 6", batch: 3);
        Assert.Contains("Daily treatment: Injured=4, Sick=3/5, Transfering=2.", output);
        Assert.Contains("Success: Injured=2, Sick=5/5.", output);
        Assert.Equal((2, 5), (ship.InjuryPeople, ship.SickPeople));
    }

    /// <summary>
    /// Day 3 is a multiple of interval 3, so in each row only the rule named on its line is left to
    /// stop the transfer. In the row where the interval is 0, the test expects the zero-interval
    /// line.
    /// </summary>
    [Theory]
    [InlineData(0, 0, 5, 3, 1, "Fortunately, there are no injuries patients.")]
    [InlineData(2, 0, 5, 0, 1, "Conversion interval is set to 0 or less.")]
    [InlineData(2, 0, 0, 3, 1, "Hospital capacity is set to 0 or less.")]
    [InlineData(2, 5, 5, 3, 1, "Hospital is full: 5/5. No injured patients will be transferred.")]
    [InlineData(2, 0, 5, 3, 0, "Conversion batch size is set to 0 or less.")]
    public void NewDayMovesNobodyWhenARuleStopsIt(int injured, int sick, int beds, int interval, int batch, string line)
    {
        var ship = SeenShip(injured, sick, beds);

        Assert.Contains(line, NewDay("Day 3", interval, batch));
        Assert.Equal((injured, sick), (ship.InjuryPeople, ship.SickPeople));
    }

    [Fact]
    public void DayLabelSetsTheDayOnlyWithANumberFrom1To499()
    {
        NewDay("Day 36");
        Assert.Equal(36, GameTimeHelper.GetDay());

        // A label with no number and one above 499 should both leave the day at 36.
        NewDay("Day");
        NewDay("Day 500");
        Assert.Equal(36, GameTimeHelper.GetDay());
    }

    [Fact]
    public void LoadSaveSetsTheDayUnlessTheSaveHasNoLevel()
    {
        new LoadGameManager().LoadSave(new SaveData { Level = new LevelState { DayNumber = 42 } });
        Assert.Equal(42, GameTimeHelper.GetDay());

        // A save with no Level should print the line and keep the day at 42.
        var output = Capture(() => new LoadGameManager().LoadSave(new SaveData()));
        Assert.Contains("[LoadSave] working but SaveData = null", output);
        Assert.Equal(42, GameTimeHelper.GetDay());
    }

    [Fact]
    public void HospitalBedsComeFromTheHospitalSettingsBonusAtTheCurrentLevel()
    {
        var ship = SeenShip(injured: 0, sick: 0, beds: 8);
        Assert.Equal(8, HospitalPatches.GetMaxHospitalBeds(ship));

        ship.Buildings.Hospital.CurrentLevel = 4;
        // There is no level 4 in Levels, so 0 beds are expected, the same as with no hospital.
        Assert.Equal(0, HospitalPatches.GetMaxHospitalBeds(ship));

        ship.Buildings.Hospital = null;
        Assert.Equal(0, HospitalPatches.GetMaxHospitalBeds(ship));
    }

    [Fact]
    public void TimeComesFromTheSkyControllerOrShowsDashes()
    {
        AzureTimeController.Instance = null;
        Assert.Equal("--:--", GameTimeHelper.GetTime());

        // The constructor sets Instance. At 7.5 hours, GetTimeOfDay gives 7 hours and 0.5 × 60 =
        // 30 minutes, which shows as "07:30".
        new AzureTimeController { TimeOfDay = 7.5f };
        Assert.Equal("07:30", GameTimeHelper.GetTime());
    }
}
