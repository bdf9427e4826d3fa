// Example start: plays the loader's and the game's part on the stand-ins in stubs/, so that the mod
// can be run here. Arguments: <save day> <injured> <sick> <hospital beds> <days>.
using System;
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

/// <summary>
/// The example's entry point.
/// </summary>
public static class Program
{
    /// <summary>
    /// Loads the mod, a save, a ship and its hospital, then runs the given number of new days.
    /// </summary>
    public static int Main(string[] args)
    {
        if (args.Length != 5)
        {
            Console.WriteLine("usage: <save day> <injured> <sick> <hospital beds> <days>");
            return 2;
        }
        var numbers = Array.ConvertAll(args, int.Parse);
        int saveDay = numbers[0], days = numbers[4];

        // The loader's part.
        new ModMain().Load();

        // The game's part: a save, a ship with its hospital, the day label and the sky.
        new LoadGameManager().LoadSave(new SaveData { Level = new LevelState { DayNumber = saveDay } });
        Console.WriteLine($"Day after loading the save: {GameTimeHelper.GetDay()}");

        var hospital = new HospitalBuilding { CurrentLevel = 1 };
        hospital.Levels[1] = new BuildingLevel { Bonuses = { new HospitalSettings(numbers[3]) } };
        var ship = new Ship
        {
            InjuryPeople = numbers[1],
            SickPeople = numbers[2],
            Buildings = new ShipBuildings { Hospital = hospital },
        };
        ship.RecalculateWorkPeople();

        var dayLabel = new GameObject("Canvas/Ship/ShipScreen/ResourcePanel/DateTimePanel/DateTimeLayoutGroup/DayText (TMP)")
            .AddComponent<TMP_Text>();
        new AzureTimeController();
        var newDay = new NewDayEvent();

        for (int day = saveDay + 1; day <= saveDay + days; day++)
        {
            dayLabel.text = $"Day {day}";
            newDay.Invoke();
            Console.WriteLine($"Day {GameTimeHelper.GetDay()} {GameTimeHelper.GetTime()}: " +
                              $"injured {ship.InjuryPeople}, sick {ship.SickPeople}");
        }
        return 0;
    }
}
