/*
 * Keeps the player's hearts, their timed refill, a cooldown for the video reward, and a stored
 * nick and device identifier, all persisted in PlayerPrefs. Hearts refill by one every
 * timeRequireAddEnergy seconds while below maxHeart. RunCountdownEnergy polls this once a second
 * and reports the count and remaining time through callbacks kept as fields, which the
 * heart-changing methods also fire. LoadEnergy should run before the countdown, since
 * lastTimeUpdateEnergy otherwise holds DateTime's minimum value.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
public class UserData
{
    // in unit: seconds
    public int timeRequireAddEnergy = 1800;
    public int timeRequireNextVideoRewardLive = 300;
    public int currentHeart = 8;
    public int maxHeart = 8;
    public static DateTime timeStartGame;
    public static string nick
    {
        get
        {
            return PlayerPrefs.GetString("____userNick__", string.Empty);
        }
        set
        {
            PlayerPrefs.SetString("____userNick__", value);
        }
    }

    /// <summary>
    /// True until userUniqueIdentifier is first read, because that getter is what stores the
    /// identifier.
    /// </summary>
    public static bool isNewUser
    {
        get
        {
            string result = PlayerPrefs.GetString("____userUniqueIdentifier__", string.Empty);
            if (result == string.Empty)
            {
                return true;
            }
            return false;
        }
    }

    public static string userUniqueIdentifier
    {
        get 
        {
            // The device identifier is copied into PlayerPrefs on first read, and that stored
            // value is returned from then on.
            string result = PlayerPrefs.GetString("____userUniqueIdentifier__", string.Empty);
            if (result == string.Empty)
            {
                result = SystemInfo.deviceUniqueIdentifier;
                PlayerPrefs.SetString("____userUniqueIdentifier__", result);
            }
            return result;
        }
    }

    public void SaveEnergy()
    {
        PlayerPrefs.SetString("___lastTimeUpdateHeart__", Utils2.DateToString(lastTimeUpdateEnergy));
        PlayerPrefs.SetInt("___currentHeart__", currentHeart);
    }

    public void LoadEnergy()
    {
        // With nothing saved, hearts start full and the refill clock starts now.
        currentHeart = PlayerPrefs.GetInt("___currentHeart__", maxHeart);
        lastTimeUpdateEnergy = Utils2.GetDateFromPlayerPrefs("___lastTimeUpdateHeart__", DateTime.Now);
    }


    Action<int> onEnergyUpdate;
    Action<string> onTick;


    DateTime lastTimeUpdateEnergy;
    int timeRemainAddEnergy;

    public void IncreaseHeartByTime(int val)
    {
        currentHeart += val;
        SaveEnergy();
        if (onEnergyUpdate != null)
        {
            onEnergyUpdate(currentHeart);
        }
    }
    /// <summary>
    /// No upper clamp here: 7 hearts plus 3 gives 10, and the countdown then reports FULL.
    /// </summary>
    public void AddHeart(int val)
    {
        currentHeart += val;
        SaveEnergy();
        if (onEnergyUpdate != null)
        {
            onEnergyUpdate(currentHeart);
        }
    }

    public void LoseLevel()
    {
        // Leaving a full bar starts the refill clock; while below full, the clock keeps running
        // from its earlier point.
        bool isFirstEnergyBar = (currentHeart == maxHeart);
        currentHeart--;
        if (isFirstEnergyBar)
        {
            lastTimeUpdateEnergy = DateTime.Now;
            PlayerPrefs.SetString("___lastTimeUpdateHeart__", Utils2.DateToString(lastTimeUpdateEnergy));
        }

        // Hearts never go below zero.
        if (currentHeart < 0)
        {
            currentHeart = 0;
        }

        PlayerPrefs.SetInt("___currentHeart__", currentHeart);

        if (onEnergyUpdate != null)
        {
            onEnergyUpdate(currentHeart);
        }
    }


    void GetAdditionalEnergy(ref int bonusEnergy, ref int remainSeconds)
    {
        // Example with 1800 seconds per heart: 4000 seconds elapsed gives 2 hearts, the clock
        // moves forward 3600 seconds, and 1400 seconds remain until the next heart.
        TimeSpan diff = (DateTime.Now).Subtract(lastTimeUpdateEnergy);
        if (diff.TotalSeconds < timeRequireAddEnergy)
        {
            bonusEnergy = 0;
            remainSeconds = timeRequireAddEnergy - (int)diff.TotalSeconds;
            return;
        }


        bonusEnergy = (int)(diff.TotalSeconds / timeRequireAddEnergy);
        // The clock advances by whole intervals only, so the partial interval carries over to the
        // next refill.
        lastTimeUpdateEnergy = lastTimeUpdateEnergy.AddSeconds(bonusEnergy * timeRequireAddEnergy);


        remainSeconds = timeRequireAddEnergy - ((int)diff.TotalSeconds - bonusEnergy * timeRequireAddEnergy);

        // The clamp comes after the clock moves: at 7 of 8 hearts the 2 earned become 1, and the
        // extra interval is not kept.
        if (currentHeart + bonusEnergy > maxHeart)
        {
            bonusEnergy = maxHeart - currentHeart;
        }
    }

    

    public IEnumerator RunCountdownEnergy(Action<int> onEnergyUpdate, Action<string> onTick)
    {
        this.onEnergyUpdate = onEnergyUpdate;
        this.onTick = onTick;

        onEnergyUpdate(currentHeart);
        onTick(string.Empty);
        while (true)
        {             
            // Refill is checked only below maxHeart; at or above it the tick shows FULL.
            if (currentHeart < maxHeart)
            {
                int bonusEnergy = 0;
                int remainSeconds = 0;
                GetAdditionalEnergy(ref bonusEnergy, ref remainSeconds);
                if (bonusEnergy > 0)
                {
                    IncreaseHeartByTime(bonusEnergy);

                    onEnergyUpdate(currentHeart);
                }
                onTick(Utils2.SecondToString(remainSeconds));
            }
            else
            {
                onTick("FULL");
            }

            yield return new WaitForSeconds(1f);
        }
    }

    
    #region daily reward
    public void SaveViewVideoForLive()
    {
        PlayerPrefs.SetString("___lastTimeUpdateViewVideoForLive__", Utils2.DateToString(lastTimeUpdateViewVideoForLive));
    }

    public void LoadViewVideoForLive()
    {
        // On first run the timestamp is set a month back so the reward is available at once;
        // either way the value is then read back from PlayerPrefs.
        if (!PlayerPrefs.HasKey("___lastTimeUpdateViewVideoForLive__"))
        {
            lastTimeUpdateViewVideoForLive = DateTime.Now.AddMonths(-1);
            SaveViewVideoForLive();
        }
        lastTimeUpdateViewVideoForLive = Utils2.GetDateFromPlayerPrefs("___lastTimeUpdateViewVideoForLive__", DateTime.Now);
    }

    public void ViewVideoCompleted()
    {
        AddHeart(3);
        lastTimeUpdateViewVideoForLive = DateTime.Now;
        SaveViewVideoForLive();
    }

    DateTime lastTimeUpdateViewVideoForLive;
    int timeRemainAddViewVideoForLive;

    int GetRemainSecondsViewVideoForLive()
    {
        TimeSpan diff = (DateTime.Now).Subtract(lastTimeUpdateViewVideoForLive);
        // Example with 300 seconds: a video watched 100 seconds ago leaves 200, shown as 03:20.
        if (diff.TotalSeconds < timeRequireNextVideoRewardLive)
        {
            return timeRequireNextVideoRewardLive - (int)diff.TotalSeconds;            
        }
        return 0;
    }


    Action<int> onLiveUpdate;
    Action<string> onLiveTick;

    public IEnumerator RunCountdownViewVideoForLive(Action<string> onTick)
    { 
        while (true)
        {
            int remainSeconds = GetRemainSecondsViewVideoForLive();
            // Empty text means the reward is available.
            if (remainSeconds < 1)
            {
                onTick(string.Empty);
            }
            else
            {
                onTick(Utils2.SecondToString(remainSeconds));
            }
            yield return new WaitForSeconds(1f);
        }
    }
    #endregion
}
