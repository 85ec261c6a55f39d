/*
 * Wraps PlayerPrefs for reading and writing game values, and caches a few counters when
 * constructed. It also tracks which tutorials have been played and how many ads were watched on
 * the current day.
 */
using System;
using UnityEngine;

/// <summary>
/// Class that handles local database.
/// </summary>
public class LocalStore
{
    public static LocalStore instance;

    //caching
    public int levelWins = 0;
    /// <summary>
    /// -1 is the value read when the key has never been saved.
    /// </summary>
    public int boosterAttack2xCount = -1;
    public int boosterProduction2xCount = -1;
    public int boosterShieldCount = -1;
    public int specialCoinCount = -1;

    public LocalStore()
    {
        instance = this;

        // Values are read once here; after that, these fields change only when assigned directly.
        levelWins = instance.GetDataInt("level_wins", 0);
        specialCoinCount = instance.GetDataInt("special_coin_count", -1);
        boosterAttack2xCount = instance.GetDataInt("booster_attack_2x_count", -1);
        boosterProduction2xCount = instance.GetDataInt("booster_production_2x_count", -1);
        boosterShieldCount = instance.GetDataInt("booster_shield_2x_count", -1);
    }

    public void SetData(string key, int value)
    {
        PlayerPrefs.SetInt(key, value);
    }

    public void SetData(string key, float value)
    {
        PlayerPrefs.SetFloat(key, value);
    }

    public void SetData(string key, string value)
    {
        PlayerPrefs.SetString(key, value);
    }

    public int GetDataInt(string key, int def)
    {
        return PlayerPrefs.GetInt(key, def);
    }

    public float GetDataFloat(string key, float def)
    {
        return PlayerPrefs.GetFloat(key, def);
    }

    public string GetDataString(string key, string def)
    {
        return PlayerPrefs.GetString(key, def);
    }

    //TUTORIAL

    public bool IsTutorialPlayed(int tutorialId)
    {
        string key = "tutorial_" + tutorialId;
        int dataValue = GetDataInt(key, 0);
        // Any stored value other than 1, including the default 0, counts as not played.
        return dataValue == 1;
    }

    public void MarkTutorialAsPlayed(int tutorialId)
    {
        string key = "tutorial_" + tutorialId;
        SetData(key, 1);
    }

    //OTHER STATS

    public int GetTodaysAdViewedCount()
    {
        DateTime today = DateTime.Now;
        // The key uses the device's local date, so the count restarts when the local date changes.
        string todayKey = today.ToString("yyyy-MM-dd");
        string lastAdVewedDate = GetDataString("last_ad_viewed_date", string.Empty);
        int todaysViewCount = GetDataInt("ad_view_count", 0);

        // A count saved on an earlier day reads as 0: with 3 stored on a previous day, this
        // returns 0, and RegisterNewAdViewCount then stores 1 under today's key.
        if (todayKey != lastAdVewedDate)
        {
            todaysViewCount = 0;
        }
        return todaysViewCount;
    }

    public void RegisterNewAdViewCount()
    {
        int todaysViewCount = GetTodaysAdViewedCount();
        todaysViewCount++;

        DateTime today = DateTime.Now;
        string todayKey = today.ToString("yyyy-MM-dd");
        SetData("last_ad_viewed_date", todayKey);
        SetData("ad_view_count", todaysViewCount);
    }

    /// <summary>
    /// Static, so it can run without an instance; it rewrites the stored keys, three tutorial flags
    /// and the ad date, but leaves the fields of an existing instance unchanged.
    /// </summary>
    public static void ResetDatabase()
    {
        PlayerPrefs.SetFloat("level_wins", 0);
        PlayerPrefs.SetFloat("special_coin_count", -1);
        PlayerPrefs.SetFloat("booster_attack_2x_count", -1);
        PlayerPrefs.SetFloat("booster_production_2x_count", -1);
        PlayerPrefs.SetFloat("booster_shield_2x_count", -1);
        PlayerPrefs.SetInt("tutorial_117", 0);
        PlayerPrefs.SetInt("tutorial_112", 0);
        PlayerPrefs.SetInt("tutorial_118", 0);
        PlayerPrefs.SetString("last_ad_viewed_date", string.Empty);
    }
}
