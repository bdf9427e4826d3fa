// Stand-in for the game's own classes that the mod uses: the ship with its crew counts and
// buildings, the hospital's levels and bonuses, saves and the new-day event. The game's logic is
// not rebuilt; the methods that Harmony patches stay out of line so that they can be patched.
using System;
using System.Collections.Generic;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;
using Il2CppInterop.Runtime.InteropTypes;
using Script.LevelApplication.SaveGame;
using Script.Players.Construction;
using Script.Players.Construction.Bonuses;
using Script.Players.Construction.Buildings;
using Server.Shared.State;
using Server.Shared.State.Levels;

namespace Script.Players
{
    /// <summary>
    /// The player's ship and its crew.
    /// </summary>
    public class Ship
    {
        /// <summary>
        /// How many crew are injured.
        /// </summary>
        public int InjuryPeople { get; set; }

        /// <summary>
        /// How many crew are sick, each taking a hospital bed.
        /// </summary>
        public int SickPeople { get; set; }

        /// <summary>
        /// The ship's buildings.
        /// </summary>
        public ShipBuildings Buildings { get; set; }

        /// <summary>
        /// Takes <paramref name="count"/> from the injured.
        /// </summary>
        public void RemoveInjuryPeople(int count) => InjuryPeople -= count;

        /// <summary>
        /// Adds <paramref name="count"/> to the sick.
        /// </summary>
        public void AddSickPeople(int count) => SickPeople += count;

        /// <summary>
        /// Brings the hospital in line with the sick count.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public void SyncSickPeopleWithHospital()
        {
        }

        /// <summary>
        /// Recounts who can work; the game calls it whenever the crew changes.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public void RecalculateWorkPeople()
        {
        }
    }
}

namespace Script.Players.Construction
{
    /// <summary>
    /// The buildings of a ship.
    /// </summary>
    public class ShipBuildings
    {
        /// <summary>
        /// The ship's hospital, or null.
        /// </summary>
        public HospitalBuilding Hospital { get; set; }

        /// <summary>
        /// The ship's hospital, or null when it has none.
        /// </summary>
        public HospitalBuilding GetHospital() => Hospital;
    }
}

namespace Script.Players.Construction.Buildings
{
    /// <summary>
    /// The hospital building.
    /// </summary>
    public class HospitalBuilding
    {
        /// <summary>
        /// The building's levels by their number.
        /// </summary>
        public Dictionary<int, BuildingLevel> Levels { get; } = new Dictionary<int, BuildingLevel>();

        /// <summary>
        /// The number of the level the building stands at.
        /// </summary>
        public int CurrentLevel { get; set; }
    }
}

namespace Server.Shared.State
{
    /// <summary>
    /// One level of a building.
    /// </summary>
    public class BuildingLevel
    {
        /// <summary>
        /// The bonuses the level gives, of several kinds.
        /// </summary>
        public List<BuildingBonus> Bonuses { get; } = new List<BuildingBonus>();
    }
}

namespace Script.Players.Construction.Bonuses
{
    /// <summary>
    /// A bonus of a building level, a native object; this plain kind holds no fields.
    /// </summary>
    public class BuildingBonus : Il2CppObjectBase
    {
        /// <summary>
        /// Wraps the native bonus at <paramref name="pointer"/>.
        /// </summary>
        public BuildingBonus(IntPtr pointer) : base(pointer)
        {
        }

        /// <summary>
        /// Makes a plain bonus.
        /// </summary>
        public BuildingBonus() : base(Allocate<BuildingBonus>(0))
        {
        }
    }

    /// <summary>
    /// The bonus that gives a hospital its beds.
    /// </summary>
    public class HospitalSettings : BuildingBonus
    {
        /// <summary>
        /// Wraps the native bonus at <paramref name="pointer"/>.
        /// </summary>
        public HospitalSettings(IntPtr pointer) : base(pointer)
        {
        }

        /// <summary>
        /// Makes a bonus of <paramref name="beds"/> beds.
        /// </summary>
        public HospitalSettings(int beds) : base(Allocate<HospitalSettings>(sizeof(int)))
        {
            Marshal.WriteInt32(Pointer, IntPtr.Size, beds);
        }

        /// <summary>
        /// The number of beds, read from the native object.
        /// </summary>
        public int NumberOfHospitalBeds => Marshal.ReadInt32(Pointer, IntPtr.Size);
    }
}

namespace Server.Shared.State.Levels
{
    /// <summary>
    /// The state of a game level.
    /// </summary>
    public class LevelState
    {
        /// <summary>
        /// The in-game day.
        /// </summary>
        public int DayNumber { get; set; }
    }
}

namespace Script.LevelApplication.SaveGame
{
    /// <summary>
    /// A saved game.
    /// </summary>
    public class SaveData
    {
        /// <summary>
        /// The saved level, or null.
        /// </summary>
        public LevelState Level { get; set; }
    }
}

namespace Script.LevelApplication.LoadGame
{
    /// <summary>
    /// Loads saved games.
    /// </summary>
    public class LoadGameManager
    {
        /// <summary>
        /// Loads <paramref name="save"/>.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public void LoadSave(SaveData save)
        {
        }
    }
}

namespace Script.LevelApplication.Events
{
    /// <summary>
    /// The event the game raises when a new day begins.
    /// </summary>
    public class NewDayEvent
    {
        /// <summary>
        /// Raises the event.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public void Invoke()
        {
        }
    }
}
