/*
 * Declares a MonoBehaviour component that holds no fields or logic of its own.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class WbsScTest : MonoBehaviour
{

}
