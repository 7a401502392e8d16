/*
 * Runs an action after a delay from a lazily created singleton that survives scene loads, so
 * callers need no MonoBehaviour of their own.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.Events;

public class CallBackDelay:MonoBehaviour
{
    static CallBackDelay instance;
    public static CallBackDelay Instace
    {
        get
        {
            if (instance == null)
            {
                var gameobje = new GameObject("CallBackDelay");
                instance = gameobje.AddComponent<CallBackDelay>();
                DontDestroyOnLoad(gameobje);
            }
            return instance;
        }
    }


    public void LateCall(float Secounds, UnityAction action)
    {
        StartCoroutine(delayedAction(Secounds, action));
    }
    IEnumerator delayedAction(float Secounds, UnityAction action)
    {
        // WaitForSeconds uses scaled time, so the delay stretches with Time.timeScale and pauses
        // while it is 0.
        yield return new WaitForSeconds(Secounds);
        action();
    }
}
