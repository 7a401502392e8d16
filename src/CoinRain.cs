/*
 * Starts the assigned particle system once, when the component first runs.
 */
using UnityEngine;
using UnityEngine.UI;
public class CoinRain : MonoBehaviour
{
    public ParticleSystem particleSystem;
    void Start()
    {
        particleSystem.Play();
    }

    // Update is called once per frame
    void Update()
    {

    }
}
