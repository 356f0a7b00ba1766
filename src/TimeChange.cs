/*
 * Shows the current local hour and minute as four single-digit sprites, refreshed every frame.
 */
using UnityEngine;

public class TimeChange : MonoBehaviour
{
    public UISprite m_Hour1;
    public UISprite m_Hour2;
    public UISprite m_Minute1;
    public UISprite m_Minute2;

    void Update()
    {
        SetHour(System.DateTime.Now.Hour);
        SetMinute(System.DateTime.Now.Minute);
    }

    void SetHour(int hour)
    {
        // Values below 10 get a leading 0 sprite, so 7 gives 0 and 7; other values split into tens
        // and units, so 23 gives 2 and 3.
        if (hour < 10)
        {
            m_Hour1.spriteName = "0";
            m_Hour2.spriteName = hour.ToString();
        }
        else
        {
            m_Hour1.spriteName = hour.ToString().Substring(0, 1);
            m_Hour2.spriteName = hour.ToString().Substring(1, 1);
        }
    }

    void SetMinute(int minute)
    {
        if (minute < 10)
        {
            m_Minute1.spriteName = "0";
            m_Minute2.spriteName = minute.ToString();
        }
        else
        {
            m_Minute1.spriteName = minute.ToString().Substring(0, 1);
            m_Minute2.spriteName = minute.ToString().Substring(1, 1);
        }
    }
}
