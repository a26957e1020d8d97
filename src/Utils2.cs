/*
 * Static UI and time helpers: clearing and resizing grid layout containers, formatting seconds as
 * mm:ss, and converting dates to and from the fullDateFormat string used for PlayerPrefs storage.
 */
using UnityEngine;
using UnityEngine.UI;
using System;

public class Utils2 {
    #region DateTime helper
    public static string fullDateFormat = "yyyy-MM-dd-HH:mm:ss";
    public static bool hasEnterSplashScene;
    public static void ClearAllChild(RectTransform rtParent)
    {
        int count = rtParent.childCount;
        // Children are destroyed from the last index down. Unity defers the actual destruction to
        // the end of the frame, so childCount still counts them until then.
        for (int i = count - 1; i >= 0; i--)
        {
            GameObject.Destroy(rtParent.GetChild(i).gameObject);
        }
    }

    public static void SetGroupSizeVertical(RectTransform rt)
    {
        GridLayoutGroup glayout = rt.GetComponent<GridLayoutGroup>();

        int count = rt.childCount;
        // Rows round up: 5 children with constraintCount 2 gives 2, plus 1 for the remainder, so 3
        // rows. Height is rows times the cell height plus the vertical spacing.
        int countLine = count / glayout.constraintCount;
        if (count % glayout.constraintCount != 0)
        {
            countLine++;
        }

        float height = (glayout.cellSize.y * countLine + (glayout.spacing.y * countLine));
        rt.sizeDelta = new Vector2(rt.sizeDelta.x, height);
        rt.anchoredPosition = new Vector2(rt.anchoredPosition.x, 0);
    }

    public static void SetGroupSizeHorizal(RectTransform rt)
    {
        GridLayoutGroup glayout = rt.GetComponent<GridLayoutGroup>();

        int count = rt.childCount;
        int countLine = count / glayout.constraintCount;
        if (glayout.constraintCount > 1 && count % glayout.constraintCount != 0)
        {
            countLine++;
        }

        float width = (glayout.cellSize.x * countLine + (glayout.spacing.x * countLine));
        rt.sizeDelta = new Vector2(width, rt.sizeDelta.y);
        rt.anchoredPosition = new Vector2(0f, rt.anchoredPosition.y);
    }

    public static string DateToString(DateTime dt)
    {
        return dt.ToString(fullDateFormat);
    }

    public static string SecondToString(int val)
    {
        int minute = val / 60;
        // Example: 125 gives 2 and 5, formatted 02:05; minutes of 100 or more print all their
        // digits.
        int second = val - minute * 60;
        string result = string.Empty;
        if (minute < 10)
        {
            result = "0";
        }

        result += minute.ToString() + ":";

        if (second < 10)
        {
            result += "0";
        }

        result += second.ToString();
        return result;
    }

    public static DateTime DateFromString(string strDate)
    {
        try
        {
            return DateTime.ParseExact(strDate, fullDateFormat, null);
        }
        catch (Exception exp)
        {
            Debug.LogError("DateFromString parse error:" + strDate + " => exp:" + exp.ToString());
            // An unparsable string is logged and replaced by the current time.
            return DateTime.Now;
        }
    }

    public static DateTime GetDateFromPlayerPrefs(string key, DateTime defaultValue)
    {
        string val = PlayerPrefs.GetString(key, string.Empty);
        if (val == string.Empty)
        {
            // A missing key returns the given default, and a stored but unparsable value returns
            // the current time.
            return defaultValue;
        }

        return DateFromString(val);
    }
    #endregion

}
