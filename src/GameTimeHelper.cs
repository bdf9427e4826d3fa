/*
 * Keeps a cached in-game day number and formats the current time of day as text.
 * FastReadDayFromLiveUI parses the on-screen day label into CachedCurrentDay, which other code can
 * also set directly. GetDay returns only that cache, so it stays stale until something refreshes
 * it, while GetTime reads the sky time controller on every call.
 */
using BepInEx;
using BepInEx.Unity.IL2CPP;
using Server.Shared.State;
using UnityEngine;
using UnityEngine.AzureSky;
using TMPro;

public static class GameTimeHelper
{
    public static int CachedCurrentDay = 0;

    // ─────────────────────────────────────────
    // Accessors
    // ─────────────────────────────────────────
    public static void FastReadDayFromLiveUI()
    {
        try
        {
            var dayObj = GameObject.Find("Canvas/Ship/ShipScreen/ResourcePanel/DateTimePanel/DateTimeLayoutGroup/DayText (TMP)");
            if (dayObj == null) return;

            var dayText = dayObj.GetComponent<TMP_Text>();
            if (dayText == null || string.IsNullOrWhiteSpace(dayText.text)) return;

            // Відфільтровуємо лише цифри (наприклад, "Day 36" -> "36")
            string digitsOnly = string.Empty;
            foreach (char c in dayText.text)
            {
                if (c >= '0' && c <= '9') digitsOnly += c;
            }

            // Digits from anywhere in the label are joined together, so the value is accepted only
            // when it falls in 1..499. If the label is missing, empty or out of range, the
            // previous cached day is kept.
            if (int.TryParse(digitsOnly, out int day) && day > 0 && day < 500)
            {
                CachedCurrentDay = day;
            }
        }
        catch (System.Exception e)
        {
            ModLog.Debug($"Day read error: {e.Message}");
        }
    }

    public static int GetDay()
    {
        return CachedCurrentDay;
    }

    public static string GetTime()
    {
        var timeController = AzureTimeController.Instance;
        // Before the controller exists, a placeholder is returned instead of a time.
        if (timeController == null) return "--:--";

        Vector2 tod = timeController.GetTimeOfDay();

        // Вбудована в PRJ логіка розрахунку
        int h = Mathf.Clamp(Mathf.FloorToInt(tod.x), 0, 23);
        int m = Mathf.Clamp(Mathf.FloorToInt(tod.y), 0, 59);

        return $"{h:00}:{m:00}";
    }
}
