/*
 * Rebuilds a status line of local time, battery charge, version and game type label about every
 * half second, using unscaled time so it keeps updating while the game is paused.
 */
using System;
using TMPro;
using UnityEngine;

public class VersionTextDisplay : MonoBehaviour
{
    public TextMeshProUGUI versionText;
    public string versionString = "2.0.0";

    private float updateTimer;
    private string gameTypeString;

    void Start()
    {
        // Starting above the 0.5 threshold makes the first Update fill in the text at once.
        updateTimer = 1;
        gameTypeString = "";
    }

    void Update()
    {
        updateTimer += Time.unscaledDeltaTime;
        if (updateTimer > 0.5f)
        {
            float batteryPercentCharge = SystemInfo.batteryLevel;
            string batteryString = "";
            // SystemInfo.batteryLevel reports -1 when unknown, so the battery part is left out;
            // 0.73 becomes BAT: 73%.
            if (batteryPercentCharge > 0)
            {
                batteryString = "BAT: " + (batteryPercentCharge * 100).ToString("0") + "%";
            }

            versionText.text = DateTime.Now.ToShortTimeString() + " " + batteryString + " v" + GetVersion() + " " + gameTypeString;
            updateTimer = 0;
        }
    }

    public string GetVersion()
    {
        return versionString;
    }
}
