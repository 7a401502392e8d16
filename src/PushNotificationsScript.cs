/*
 * Empty component that declares no fields or methods.
 */
using UnityEngine.SceneManagement;
using UnityEngine;
using TMPro;
using UnityEngine.UI;

public class PushNotificationsScript : MonoBehaviour
{
}
