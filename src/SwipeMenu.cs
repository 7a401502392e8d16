using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;

public class SwipeMenu : MonoBehaviour {
	public Sprite spriteEnable;
	public Sprite spriteDisable;
	private int currentIndex1;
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
		Cards [currentIndex1].DOMove (PosLeft.position, 0.5f);
		currentIndex1+=1;
		Cards [currentIndex1].position = PosRight.position;
		Cards [currentIndex1].DOMove (PosCenter.position, 0.5f);    
		CheckButton ();
        SoundManager.Instance.PlayTapSound();
	}

	public void Action_Prv()
	{
        Cards [currentIndex1].DOMove (PosRight.position,0.5f);
		currentIndex1-=1;
		Cards [currentIndex1].position = PosLeft.position;
        Cards [currentIndex1].DOMove (PosCenter.position,0.5f);    
		CheckButton ();
        SoundManager.Instance.PlayTapSound();
	}

	public void CheckButton()
	{
		if (currentIndex1 == 0) {
			PrvButton.interactable = false;
			PrvButton.image.sprite = spriteDisable;
		} else {
			PrvButton.image.sprite = spriteEnable;
			PrvButton.interactable = true;
		}

		if ((currentIndex1) == (Cards.Count - 1)) {
			NextButton.image.sprite = spriteDisable;
			NextButton.interactable = false;
		} else {
			NextButton.interactable = true;
			NextButton.image.sprite = spriteEnable;
		}

		for (int i = 0; i < Dots.Count; i++) {
			
			if(currentIndex1 == i)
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
