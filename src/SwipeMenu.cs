/*
 * Card carousel that keeps one card centered at currentIndex, tweening the outgoing card off one
 * side and the incoming card in from the other over half a second, then refreshing the button
 * states and page dots.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;

public class SwipeMenu : MonoBehaviour {
	public Sprite spriteEnable;
	public Sprite spriteDisable;
	/// <summary>
	/// Starts at 0, so the first card is the one shown initially.
	/// </summary>
	private int currentIndex;
	public List<Transform> Cards;
	public Transform PosLeft;
	public Transform PosRight;
	public Transform PosCenter;
	public Button NextButton;
	public Button PrvButton;
	public List<Image> Dots;
	public Sprite SpriteActiveDots;
	public Sprite SpriteDeactiveDots;

	// Use this for initialization
	void Start () {
		CheckButton ();
	}
	public void Action_Next()
	{
		// No bounds check here: the index stays in range only because CheckButton disables Next on
		// the last card.
		Cards [currentIndex].DOMove (PosLeft.position, 0.5f);
		currentIndex+=1;
		// Snapped to the right edge first so the tween brings it in from the right.
		Cards [currentIndex].position = PosRight.position;
		Cards [currentIndex].DOMove (PosCenter.position, 0.5f);    
		CheckButton ();
        SoundManager.Instance.PlayTapSound();
	}

	public void Action_Prv()
	{
        // Mirror of Action_Next; relies on Prv being disabled at index 0.
        Cards [currentIndex].DOMove (PosRight.position,0.5f);
		currentIndex-=1;
		Cards [currentIndex].position = PosLeft.position;
        Cards [currentIndex].DOMove (PosCenter.position,0.5f);    
		CheckButton ();
        SoundManager.Instance.PlayTapSound();
	}

	public void CheckButton()
	{
		if (currentIndex == 0) {
			PrvButton.interactable = false;
			PrvButton.image.sprite = spriteDisable;
		} else {
			PrvButton.image.sprite = spriteEnable;
			PrvButton.interactable = true;
		}

		if ((currentIndex) == (Cards.Count - 1)) {
			NextButton.image.sprite = spriteDisable;
			NextButton.interactable = false;
		} else {
			NextButton.interactable = true;
			NextButton.image.sprite = spriteEnable;
		}

		// Dot i is marked active only when it matches the current card index.
		for (int i = 0; i < Dots.Count; i++) {
			
			if(currentIndex == i)
			{
				Dots[i].sprite = SpriteActiveDots;
			}
			else
			{
				Dots [i].sprite = SpriteDeactiveDots;
			}
		}
	}
}
