/*
 * Holds one board token's state and visuals. Start caches the token's parent, its positions and
 * the sizes of its spinner and piece images, and SetMeAsStart later restores those values to send
 * the token home. IsWalk uses IsFinished, IsActive and Index to decide whether a die value can
 * move the token. ActiveMe and DeActiveMe switch its click targets and the spinner that Update
 * rotates.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;
using DG.Tweening;
[System.Serializable]
public class Player : MonoBehaviour
{

  
    public int Index;
    public bool IsActive;
    public bool IsFinished;
    public int PlayerID;
    public int MyOwnID;
    public float width;
    public float height;
    public Rect rect;
    public Transform Parent;
    public GameObject Spinner;
    public GameObject P;
    public GameObject Board;
    public Vector3 StartPos;
    public Vector3 SpinnerStartPos, PlayerStartPos;
    /// <summary>
    /// Captured in Start and restored by SetStartSize; they stay zero until Start has run.
    /// </summary>
    Vector2 SpinnerDefaultSize, PlayerDefaultSize;
    #region Built In Method
    void Start()
    {
        StartPos = transform.position;
        SpinnerStartPos = Spinner.transform.position;
        PlayerStartPos = P.transform.position;
        rect.width = GetComponent<RectTransform>().rect.width;
        rect.height = GetComponent<RectTransform>().rect.height;
        Parent = this.transform.parent;
        SpinnerDefaultSize = Spinner.transform.GetComponent<RectTransform>().sizeDelta;
        PlayerDefaultSize = P.transform.GetComponent<RectTransform>().sizeDelta;
    }
    void Update()
    {
        if (Spinner.GetComponent<Image>().isActiveAndEnabled)
        {
            // Turns 12 degrees per frame, so the spin speed follows the frame rate.
            Spinner.transform.Rotate(0, 0, 12f);
        }
    }
   
    #endregion

    #region User Defined Method
    /// <summary>
    /// Stays true for the two seconds ScaleAnimation takes to grow the piece's parent to 1.2 and
    /// shrink it back.
    /// </summary>
    bool ScaleAnimaInProgress = false;
    IEnumerator ScaleAnimation()
    {
        ScaleAnimaInProgress = true;
        P.transform.parent.DOScale(new Vector3(1.2f, 1.2f, 1.2f), 1f);
        yield return new WaitForSeconds(1f);
        P.transform.parent.DOScale(Vector3.one, 1f);
        yield return new WaitForSeconds(1f);
        ScaleAnimaInProgress = false;



    }


    public void SetMeAsStart()
    {
       
        // Reparents to the parent captured in Start, so returning home depends on Start having run
        // first.
        this.transform.SetParent(Parent);
        transform.position = StartPos;
        Spinner.transform.position = SpinnerStartPos;
        P.transform.position = PlayerStartPos;
        transform.DOMove(StartPos, 0.1F);
        // -1 marks the token as off the path, and with IsActive false IsWalk then needs a 6 to
        // bring it out.
        Index = -1;
        IsActive = false;
        SetStartSize();
    }

    public void SetStartSize()
    {
        Spinner.transform.GetComponent<RectTransform>().sizeDelta = SpinnerDefaultSize;
        P.transform.GetComponent<RectTransform>().sizeDelta = PlayerDefaultSize;
    }
    public void DisableToken()
    {

        if (GetComponent<Image>() != null)
        {
            GetComponent<Image>().raycastTarget = false;
        }
    }
    /// <summary>
    /// Example: an inactive token moves only on a 6. An active token at Index 50 can take a 6 (56 ≤
    /// 56), but one at 52 cannot (58 &gt; 56). A finished token never moves.
    /// </summary>
    public bool IsWalk(int val)
    {
        if (IsFinished)
        {
            return false;
        }
        if (IsActive == false)
        {
            if (val == 6)
            {
                return true;
            }
                
        }
        else
        {
            if (Index + val <= 56)
            {
                return true;
            }
           
        }

       return false;
    }
    public void ActiveMe()
    {
        if (P.GetComponent<Image>() != null)
        {
             P.GetComponent<Image>().raycastTarget = true;
        }
       
        if (this.gameObject.GetComponent<Image>() != null)
        {
            this.gameObject.GetComponent<Image>().raycastTarget = true;
        }
        
        Spinner.GetComponent<Image>().enabled = true;
    }
    public void DeActiveMe()
    {
        if (P.GetComponent<Image>() != null)
        {
            P.GetComponent<Image>().raycastTarget = false;
        }
        if (this.gameObject.GetComponent<Image>() != null)
        {
            this.gameObject.GetComponent<Image>().raycastTarget = false;
        }
       
        Spinner.GetComponent<Image>().enabled = false;
    }
    public void ActivetOfOther()
    {
    }
    /// <summary>
    /// Hides only the spinner and leaves the raycast targets as they were, unlike DeActiveMe.
    /// </summary>
    public void DeActivetOfOther()
    {
        Spinner.GetComponent<Image>().enabled = false;
    }
    public void SetRect()
    {
    }
    #endregion
}
