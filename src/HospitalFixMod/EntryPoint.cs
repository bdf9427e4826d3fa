/*
 * Moves injured crew into the hospital as sick patients every few in-game days. Harmony postfixes
 * capture the Ship whenever RecalculateWorkPeople runs and seed the cached day from the save on
 * load. On each new-day event they refresh the day from the UI and then run the conversion. Until
 * a ship has been captured, the conversion does nothing. ModMain binds the interval and batch-size
 * settings and applies all patches when the plugin loads.
 */
using BepInEx;
using BepInEx.Configuration;
using BepInEx.Unity.IL2CPP;
using HarmonyLib;
using System;
using Script.Players;
using Script.Players.Construction;
using Script.Players.Construction.Buildings;
using Script.Players.Construction.Bonuses;
using Script.LevelApplication;
using Script.LevelApplication.Events;
using Server.Shared.State.Levels;
using Script.LevelApplication.LoadGame;
using Script.LevelApplication.SaveGame;

namespace HospitalFixMod
{
    public static class HospitalPatches
    {
        // Зберігаємо посилання на корабель, щоб не шукати його в IL2CPP знову
        public static Ship DirectShipInstance = null;

        /// <summary>
        /// Each guard logs a message and returns without touching the ship. Example: interval 3,
        /// day 36, batch 1, 4 injured, 8 sick of 10 beds gives 2 free beds and moves min(1, 4, 2) =
        /// 1 patient.
        /// </summary>
        public static void ConvertInjuredToSick(Ship ship)
        {
            if (ship == null) return;

            try
            {
                // ===== 1. Отримуємо поточний день з нашого PRJ-кешу =====
                int currentGameDay = GameTimeHelper.CachedCurrentDay;
                int convertDays = ModMain.DaysToConvertConfig.Value;

                int injured = ship.InjuryPeople;
                int sick = ship.SickPeople;

                if (injured <= 0)
                {
                    ModLog.Info("Fortunately, there are no injuries patients.");
                    return;
                }

                if (convertDays <= 0)
                {
                    ModLog.Info("Conversion interval is set to 0 or less.");
                    return;
                }

                // Day 0, the cache's starting value, is divisible by any interval, so it counts as
                // a conversion day.
                if (currentGameDay % convertDays != 0)
                {
                    ModLog.Info("This isn't the day; maybe tomorrow.");
                    return;
                }

                int maxBeds = GetMaxHospitalBeds(ship);
                ModLog.Info($"Maximum number of hospital beds: {maxBeds}");
                if (maxBeds <= 0)
                {
                    ModLog.Info("Hospital capacity is set to 0 or less.");
                    return;
                }

                // This is negative when sick patients already exceed capacity, and the <= 0 test
                // covers that case too.
                int freeBeds = maxBeds - sick;
                if (freeBeds <= 0)
                {
                    ModLog.Info($"Hospital is full: {sick}/{maxBeds}. " +
                               $"No injured patients will be transferred.");
                    return;
                }

                int batchSize = ModMain.ConvertBatchSizeConfig.Value;
                if (batchSize <= 0)
                {
                    ModLog.Info("Conversion batch size is set to 0 or less.");
                    return;
                }

                int canConvert = Math.Min(batchSize, injured);
                canConvert = Math.Min(canConvert, freeBeds);

                ModLog.Info($"Daily treatment: " +
                           $"Injured={injured}, Sick={sick}/{maxBeds}, " +
                           $"Transfering={canConvert}.");

                // Injured are removed before sick are added, and then the hospital is synced. An
                // exception anywhere in these steps is caught below and logged as a warning.
                ship.RemoveInjuryPeople(canConvert);
                ship.AddSickPeople(canConvert);
                ship.SyncSickPeopleWithHospital();

                ModLog.Info($"Success: " +
                           $"Injured={ship.InjuryPeople}, " +
                           $"Sick={ship.SickPeople}/{maxBeds}.");
            }
            catch (Exception ex)
            {
                ModLog.Warn($"Error while transferring injured patients: {ex}");
            }
        }

        // ============================================================
        // Пошук розміру лікарні
        // ============================================================
        public static int GetMaxHospitalBeds(Ship ship)
        {
            // Returns 0 when there is no ship, no hospital, no entry for the current level, or no
            // bonus list. The caller treats 0 as no capacity.
            var hospital = ship?.Buildings?.GetHospital();
            if (hospital == null) return 0;

            if (!hospital.Levels.TryGetValue(hospital.CurrentLevel, out var level) || level?.Bonuses == null)
                return 0;

            // Bonuses arrive as IL2CPP objects of a general type. Each one is matched by comparing
            // its native class pointer with HospitalSettings's, and the first match is rewrapped
            // as HospitalSettings to read its bed count.
            var hospitalBonusClassPtr = Il2CppInterop.Runtime.Il2CppClassPointerStore<HospitalSettings>.NativeClassPtr;

            foreach (var bonus in level.Bonuses)
            {
                if (bonus != null && bonus.ObjectClass == hospitalBonusClassPtr)
                {
                    return new HospitalSettings(bonus.Pointer).NumberOfHospitalBeds;
                }
            }

            // A level without a HospitalSettings bonus counts as zero beds.
            return 0;
        }
    }

    // ============================================================
    // ПАТЧІ (Гачки до ядра гри)
    // ============================================================

    [HarmonyPatch(typeof(Ship), nameof(Ship.RecalculateWorkPeople))]
    public static class RecalculateWorkPeople_Patch
    {
        [HarmonyPostfix]
        public static void Postfix(Ship __instance)
        {
            if (__instance == null) return;
            // The reference is overwritten on every call, so the daily conversion acts on the most
            // recently seen ship.
            HospitalPatches.DirectShipInstance = __instance; // Тримаємо пряме посилання в RAM
        }

        [HarmonyPatch(typeof(LoadGameManager), nameof(LoadGameManager.LoadSave))]
        public static class LoadSave_Patch
        {
            [HarmonyPostfix]
            public static void Postfix(SaveData __0)
            {
                // __0 is the first argument passed to LoadSave, and only its Level part is checked
                // for null.
                if (__0.Level == null)
                {
                    ModLog.Info("[LoadSave] working but SaveData = null");
                    return;
                }
                // This value stays in the cache if the next UI read fails or gives an out-of-range
                // number.
                GameTimeHelper.CachedCurrentDay = __0.Level.DayNumber;
            }
        }

        [HarmonyPatch(typeof(NewDayEvent), nameof(NewDayEvent.Invoke))]
        public static class NewDayEvent_Patch
        {
            /// <summary>
            /// The day must be refreshed before the conversion runs, because the conversion tests
            /// that day against the interval.
            /// </summary>
            [HarmonyPostfix]
            public static void Postfix()
            {
                // Настав нульовий час наступного ігрового дня, ми читаємо готовий DayText 
                // (коли UI вже встиг оновити цифру, бо ми в Postfix) через PRJ-логіку.
                GameTimeHelper.FastReadDayFromLiveUI();

                // Відразу ж запускаємо лікування за надійним кешованим числом
                HospitalPatches.ConvertInjuredToSick(HospitalPatches.DirectShipInstance);
            }
        }
    }

    // ============================================================
    //  ОСНОВНИЙ КЛАС МОДУ
    // ============================================================

    [BepInPlugin(ModInfo.PLUGIN_GUID, ModInfo.PLUGIN_NAME, ModInfo.PLUGIN_VERSION)]
    public class ModMain : BasePlugin
    {
        public static ModMain Instance;
        /// <summary>
        /// These are static so the patch classes can read the settings without an instance. They
        /// are null until Load binds them.
        /// </summary>
        public static ConfigEntry<int> DaysToConvertConfig;
        public static ConfigEntry<int> ConvertBatchSizeConfig;

        public override void Load()
        {
            Instance = this;
            // The prefix must be set before Init, which creates the log source from it. Every
            // ModLog call after this point depends on Init having run.
            ModLog.LogPrefix = ModInfo.LOG_PREFIX;
            ModLog.Init();

            ModLog.Info($"Starting Hospital Fix Mod...");

            // Binding reads the entry from the plugin's config file, creating it with the default
            // value when it is absent.
            DaysToConvertConfig = Config.Bind(
                section: "Settings",
                key: "ConversionInterval",
                defaultValue: 3,
                description: "How many days apart should injured patients be transferred to the hospital.\n" +
                             "The transfer will take place on an in-game day divisible by this number."
            );

            ConvertBatchSizeConfig = Config.Bind(
                section: "Settings",
                key: "ConversionBatchSize",
                defaultValue: 1,
                description: "Number of injured patients transferred from ICU to hospital wards per conversion day."
            );

            // PatchAll applies every [HarmonyPatch] class in this assembly, the nested ones
            // included. A failure is logged rather than ending Load.
            try
            {
                var harmony = new Harmony(ModInfo.HARMONY_ID);
                harmony.PatchAll();
                ModLog.Info($"Harmony patches applied successfully!");
            }
            catch (Exception ex) { ModLog.Error($"Harmony patching failed: {ex}"); }
        }
    }
}
