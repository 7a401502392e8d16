/*
 * Holds one seat's profile, dice and life UI. The parameterless ShowTimer enables the score
 * background, the other overload sets its fill, and SetLife marks the remaining lives.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

[System.Serializable]
public class PlayerUI : MonoBehaviour
{
    public GameObject Parent;
    public Image profilebg;
    public Image profilering;
    public RawImage ProfilePic;
    public Image profileboard;
    public Image Scorebg;
    public List<Image> Health;
    public Sprite HealthOn, HealthOff;
    public List<Sprite> DiceVal;
    public List<Sprite> DiceAni;
    public Image DiceImage;
    public Sprite DefaultDiceSprite;
    public Image TimerImage;
    public Text txtPlayerName;
    public Image LeftImage;
    public List<Image> imgDiceHistory;
    public ParticleSystem HomeParticle;

    public Text userId;

    public void ShowTimer()
    {
        Scorebg.enabled = true;
    }
    public void HideTimer()
    {
    }

    /// <summary>
    /// Image.fillAmount is limited to 0 to 1, so percentage is a fraction, such as 0.25 for a
    /// quarter.
    /// </summary>
    public void ShowTimer(float percentage)
    {
        Scorebg.fillAmount = percentage;
    }

    public Button ProfileBtn;

    public Sprite WaySprite;

    public Color PlayerColor;

    /// <summary>
    /// The counter i carries over into the second loop: SetLife(2) turns Health[0] and Health[1]
    /// on, then turns Health[2] off at half alpha.
    /// </summary>
    public void SetLife(int id)
    {
      
        int i = 0;
        for (; i < id; i++){
            Health[i].sprite = HealthOn;
        }
        for (; i < 3; i++)
        {
            Health[i].sprite = HealthOff;
            Health[i].color = new Color(Health[i].color.r, Health[i].color.g, Health[i].color.b, 0.5f);
            
        }
       
    }
}
