/*
 * Loads the scene at build index 1 as soon as this component starts.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

public class LoadNewLevel : MonoBehaviour
{
    // Start is called before the first frame update
    void Start()
    {
        Application.LoadLevel(1);
    }
}
