/*
 * Shows one planet at a time. PlanetClick activates the 3D model and info panel of the entry at
 * the given index and deactivates every other pair.
 */
using System.Collections.Generic;
using UnityEngine;

[System.Serializable]
public class Planet
{
    public GameObject Planet3D;
    public GameObject PlanetInfoUI;
}
public class PlanetTest : MonoBehaviour
{
    public List<Planet> Planets;

    public void PlanetClick(int id)
    {
        for (int i = 0; i < Planets.Count; i++)
        {
            // An id outside 0..Count-1 matches no entry, so every planet and panel is hidden.
            if (id == i)
            {
                Planets[i].Planet3D.SetActive(true);
                Planets[i].PlanetInfoUI.SetActive(true);
            }
            else
            {
                Planets[i].Planet3D.SetActive(false);
                Planets[i].PlanetInfoUI.SetActive(false);
            }
        }
    }

}
