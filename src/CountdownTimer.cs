/*
 * Counts down from 60 seconds, one frame at a time, and shows the time as minutes:seconds,
 * stopping at 00:00. Nothing here resets the count, so it runs once per component.
 */
using UnityEngine;
using UnityEngine.UI;

public class CountdownTimer : MonoBehaviour
{
    [SerializeField] private Text countdownText;
    float startingTime = 60f;
    public static GameObject MatchMakingPanel;

    public void HideOrShow(bool visible)
    {
        MatchMakingPanel.SetActive(visible);
    }
    void Update()
    {
        if(startingTime > 0)
        {
            startingTime -= Time.deltaTime;
        }
        else
        {
            startingTime = 0;
        }
        DisplayTime(startingTime);
    }
    void DisplayTime(float timeToDisplay)
    {
        if (timeToDisplay < 0)
        {
            timeToDisplay = 0;
        }

        float minutes = Mathf.FloorToInt(timeToDisplay / 60);
        float seconds = Mathf.FloorToInt(timeToDisplay % 60);

        // The format items are index 0 and index 1, each padded to two digits; 75.4 seconds gives
        // minutes 1 and seconds 15, shown as "01:15".
        countdownText.text = string.Format("{00:00}:{01:00}", minutes, seconds);
    }
}
