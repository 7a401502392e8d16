/*
 * Central player for menu, board and voice sounds. Each Play method returns at once unless
 * CurrentUser.Sound is on, then puts its clip on one of several dedicated AudioSources and plays
 * it. Sounds that share a source cut each other off, while sounds on different sources overlap.
 * Callers reach the class through the static Instance, and every instance shares the static sound
 * flags.
 */
using UnityEngine;
using UnityEngine.UI;

public class SoundManager : MonoBehaviour
{
    public static SoundManager Instance;
    
    public AudioClip ClickSounds;
    public AudioClip CountDownSound;

    public AudioSource ADSButtons;
    public AudioSource ADSParticles;
    public AudioSource ADSSling;
    public AudioSource ADSExtra;
    public AudioSource ADSPlayerMove;
    public AudioSource ADSPlayerKill;
    public AudioSource ADSVocal;
    public AudioSource ADSClock;

    public AudioSource BG;

    public static bool SoundStateBG = true;
    public static bool SoundStateMusic;

    [Header("SFX")]
    public AudioClip TitleBg;
    public AudioClip GameBg;
    public AudioClip clipDice;
    public AudioClip clipKill;
    public AudioClip clipMove;
    public AudioClip clipYourTurn;
    public AudioClip clipOtherTurn;
    public AudioClip clipHome;
    public AudioClip clipclock;

    [Header("Vocal")]
    public AudioClip clipOhNo;
    public AudioClip clipSoGood;
    public AudioClip clipSoGood2;
    public AudioClip clipCheer;
    public AudioClip clipWow;

    public AudioClip clipBeQuick;
    public AudioClip clipYouMissit;
    public AudioClip clipYoupeee;
    public AudioClip clipTokenTurn;

    private void Awake()
    {
        // The first instance is kept; a later copy destroys its own GameObject.
        if (Instance == null)
        {
            Instance = this;
            return;
        }
        else if (Instance != this)
        {
            Destroy(gameObject);
        }
    }

    public static void SetSoundStateBG(bool value)
    {
    }
    public static void SetSoundStateMusic(bool value)
    {
        // Only records the flag. The Play methods here check CurrentUser.Sound instead.
        SoundStateMusic = value;
    }
    void OnLevelWasLoaded()
    {
    }

    public void PlayTapSound()
    {
        if (!CurrentUser.Sound) return;
        // Assigning the clip and calling Play restarts the source from the beginning, so rapid
        // taps restart the sound rather than stack it.
        ADSButtons.clip = ClickSounds;
        ADSButtons.Play();
    }
    public void PlayCountDown()
    {
        if (!CurrentUser.Sound) return;
        ADSButtons.clip = CountDownSound;
        ADSButtons.Play();
    }


    public void PlayBGSound()
    {
        if (!CurrentUser.Sound) return;
        ADSButtons.clip = ClickSounds;
        ADSButtons.Play();


    }
    public void PlayDiceSound()
    {
        if (!CurrentUser.Sound) return;
        // ADSSling is shared with the home sound, so a dice roll and a token reaching home
        // interrupt each other.
        ADSSling.clip = clipDice;
        ADSSling.Play();
    }

    public void PlayPlayerMove()
    {
        if (!CurrentUser.Sound) return;
        ADSPlayerMove.clip = clipMove;
        ADSPlayerMove.Play();
    }
    public void PlayPlayerKill()
    {
        if (!CurrentUser.Sound) return;
        ADSPlayerKill.clip = clipKill;
        ADSPlayerKill.Play();
    }
    public void PlayYourTurn()
    {
        if (!CurrentUser.Sound) return;
        // Volume is set on every call because ADSExtra is shared. Your turn plays at 0.2 and the
        // other player's turn at 0.7, and the last value set stays on the source.
        ADSExtra.volume = 0.2f;
        ADSExtra.clip = clipYourTurn;
        ADSExtra.Play();
    }

    public void PlayOtherTurn()
    {
        if (!CurrentUser.Sound) return;
        ADSExtra.volume = 0.7f;
        ADSExtra.clip = clipOtherTurn;
        ADSExtra.Play();
    }

    public void PlayHome()
    {
        // The clip starts 0.1 s later through CallBackDelay. The sound check runs inside the
        // callback, so the setting at play time decides, not the setting at call time.
        CallBackDelay.Instace.LateCall(0.1f, () => {
            if (CurrentUser.Sound)
            {
                ADSSling.clip = clipHome;
                ADSSling.Play();
            }
        });
       
    }


    public void PlayYouMissIt()
    {
        if (!CurrentUser.Sound) return;
        // All voice lines share ADSVocal, so a new line replaces one that is still playing.
        ADSVocal.clip = clipYouMissit;
        ADSVocal.Play();
    }
    public void Play6Dice1()
    {
        if (!CurrentUser.Sound) return;
        ADSVocal.clip = clipSoGood;
        ADSVocal.Play();
    }
    public void Play6Dice2()
    {
        if (!CurrentUser.Sound) return;
        ADSVocal.clip = clipSoGood2;
        ADSVocal.Play();
    }
    public void PlayOhNo()
    {
        if (!CurrentUser.Sound) return;
        ADSVocal.clip = clipOhNo;
        ADSVocal.Play();
    }
    public void PlayBeQuick()
    {
        if (!CurrentUser.Sound) return;
        ADSVocal.clip = clipBeQuick;
        ADSVocal.Play();
    }

    public void TimerSoundOn()
    {
        if (!CurrentUser.Sound) return;
        // Looping keeps the ticking going until TimerSoundoff is called.
        ADSClock.loop = true;
        ADSClock.clip = clipclock;
        ADSClock.Play();

    }
    public void TimerSoundoff()
    {
        // Pauses without checking the sound setting, so a clock started before sound was turned
        // off still stops.
        ADSClock.Pause();
    }

    public void PlayTokenTurn()
    {
        if (!CurrentUser.Sound) return;
        ADSVocal.clip = clipTokenTurn;
        ADSVocal.Play();
    }

}
