/*
 * Gives every object in gameObjects a slight six-second scale punch, first after five seconds.
 * After each round it waits seven seconds plus a random 0.1–1.9 seconds, then restarts as a new
 * coroutine.
 */
using UnityEngine;
using System.Collections;
using System.Runtime.CompilerServices;
using DG.Tweening;
using UnityEngine.UI;

public class HomeButtonAnimation : MonoBehaviour
{
    public GameObject[] gameObjects;

    IEnumerator Start()
    {
        yield return new WaitForSeconds(5f);
        StartCoroutine(Animate());
    }

    IEnumerator Animate()
    {
        foreach (var obj in gameObjects)
        {
            Vector3 strength = new Vector3(0.02f, 0.02f, 0.02f);
            obj.transform.DOPunchScale(strength, 6f);
        }

        yield return new WaitForSeconds(7f);
        yield return new WaitForSeconds(Random.Range(.1f, 1.9f));

        StartCoroutine(Animate());
    }
}
