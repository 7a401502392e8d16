/*
 * Holds one banner row's image and link button, which the banner loader fills and wires.
 */
using UnityEngine;
using UnityEngine.UI;

public class BannerItemScript : MonoBehaviour
{
    public Image AdImg;
    public Button LoadURLBtn;
}
