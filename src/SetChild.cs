/*
 * Lays out the child tokens of a GridElement by copying localPosition and sizeDelta from template
 * RectTransforms picked by how many children the grid holds. SetGridChild uses the normal
 * OnePlayer–FourPlayer templates and SetHomeGridChild the matching Win templates. Each template
 * supplies the token rect and the rects of its first two children. With five or more children,
 * SetGridChild stacks tokens by PlayerID instead. Instance is set while the component is enabled
 * so other code can reach it, and an editor toggle reapplies the layout to CheckGrid.
 */
using UnityEngine;
using System.Collections.Generic;

public class SetChild : MonoBehaviour
{
    /// <summary>
    /// Template lists indexed by child slot: the list for N children must hold at least N entries,
    /// each with at least two children, or the copy throws.
    /// </summary>
    public List<RectTransform> OnePlayer;
    public List<RectTransform> TwoPlayer;
    public List<RectTransform> ThreePlayer;
    public List<RectTransform> FourPlayer;
	
    /// <summary>
    /// Set in OnEnable and cleared in OnDisable, so it is null whenever no enabled SetChild exists.
    /// </summary>
    public static SetChild Instance;
	// Use this for initialization
	void OnEnable () 
    {
        Instance = this;
	}
    void OnDisable()
    {
        Instance = null;
    }
	void Start () 
    {
	
	}
    /// <summary>
    /// Win templates read only by SetHomeGridChild, with the same shape rules as the normal lists.
    /// </summary>
    public List<RectTransform> OnePlayerWin;
    public List<RectTransform> TwoPlayerWin;
    public List<RectTransform> ThreePlayerWin;
    public List<RectTransform> FourPlayerWin;
    /// <summary>
    /// Editor trigger: ticking it makes the next gizmo pass lay out CheckGrid once.
    /// </summary>
    public bool ISCheckGrid;
    public GridElement CheckGrid;
    /// <summary>
    /// Runs when the editor draws gizmos; the flag is reset after one call so the layout is not
    /// reapplied on every redraw.
    /// </summary>
    void OnDrawGizmos()
    {
        if(ISCheckGrid)
        {
            SetGridChild(CheckGrid);
            ISCheckGrid = false;    
        }
    }
    /// <summary>
    /// Child i of the grid takes template i, so hierarchy order decides which slot each token gets;
    /// grids with zero children match no branch and are left unchanged.
    /// </summary>
    public void  SetGridChild(GridElement grid)
    {
       int count= 0;
       count = grid.transform.childCount;
       if(count == 1)
       {
           // Every token is assumed to carry a RectTransform with at least two child
           // RectTransforms, which receive the template's first two children's position and size.
           grid.transform.GetChild(0).GetComponent<RectTransform>().localPosition = OnePlayer[0].localPosition;
           grid.transform.GetChild(0).GetComponent<RectTransform>().sizeDelta = OnePlayer[0].sizeDelta;



           grid.transform.GetChild(0).GetChild(0).GetComponent<RectTransform>().localPosition = OnePlayer[0].GetChild(0).localPosition;
           grid.transform.GetChild(0).GetChild(0).GetComponent<RectTransform>().sizeDelta = OnePlayer[0].GetChild(0).GetComponent<RectTransform>().sizeDelta;


           grid.transform.GetChild(0).GetChild(1).GetComponent<RectTransform>().localPosition = OnePlayer[0].GetChild(1).localPosition;
           grid.transform.GetChild(0).GetChild(1).GetComponent<RectTransform>().sizeDelta = OnePlayer[0].GetChild(1).GetComponent<RectTransform>().sizeDelta;
       }
       else if(count == 2)
       {
           // Two, three and four children use the same copy, differing only in which template list
           // supplies the slots.
           for(int i =0;i<count;i++)
           {
               grid.transform.GetChild(i).GetComponent<RectTransform>().localPosition = TwoPlayer[i].localPosition;
               grid.transform.GetChild(i).GetComponent<RectTransform>().sizeDelta = TwoPlayer[i].sizeDelta;


               grid.transform.GetChild(i).GetChild(0).GetComponent<RectTransform>().localPosition = TwoPlayer[i].GetChild(0).localPosition;
               grid.transform.GetChild(i).GetChild(0).GetComponent<RectTransform>().sizeDelta = TwoPlayer[i].GetChild(0).GetComponent<RectTransform>().sizeDelta;


               grid.transform.GetChild(i).GetChild(1).GetComponent<RectTransform>().localPosition = TwoPlayer[i].GetChild(1).localPosition;
               grid.transform.GetChild(i).GetChild(1).GetComponent<RectTransform>().sizeDelta = TwoPlayer[i].GetChild(1).GetComponent<RectTransform>().sizeDelta;
           }
       }
       else if(count == 3)
       {
           for(int i =0;i<count;i++)
           {
               grid.transform.GetChild(i).GetComponent<RectTransform>().localPosition = ThreePlayer[i].localPosition;
               grid.transform.GetChild(i).GetComponent<RectTransform>().sizeDelta = ThreePlayer[i].sizeDelta;


               grid.transform.GetChild(i).GetChild(0).GetComponent<RectTransform>().localPosition = ThreePlayer[i].GetChild(0).localPosition;
               grid.transform.GetChild(i).GetChild(0).GetComponent<RectTransform>().sizeDelta = ThreePlayer[i].GetChild(0).GetComponent<RectTransform>().sizeDelta;


               grid.transform.GetChild(i).GetChild(1).GetComponent<RectTransform>().localPosition = ThreePlayer[i].GetChild(1).localPosition;
               grid.transform.GetChild(i).GetChild(1).GetComponent<RectTransform>().sizeDelta = ThreePlayer[i].GetChild(1).GetComponent<RectTransform>().sizeDelta;
           }
       }
       else if(count == 4)
       {
           for(int i =0;i<count;i++)
           {
               grid.transform.GetChild(i).GetComponent<RectTransform>().localPosition = FourPlayer[i].localPosition;
               grid.transform.GetChild(i).GetComponent<RectTransform>().sizeDelta = FourPlayer[i].sizeDelta;


               grid.transform.GetChild(i).GetChild(0).GetComponent<RectTransform>().localPosition = FourPlayer[i].GetChild(0).localPosition;
               grid.transform.GetChild(i).GetChild(0).GetComponent<RectTransform>().sizeDelta = FourPlayer[i].GetChild(0).GetComponent<RectTransform>().sizeDelta;


               grid.transform.GetChild(i).GetChild(1).GetComponent<RectTransform>().localPosition = FourPlayer[i].GetChild(1).localPosition;
               grid.transform.GetChild(i).GetChild(1).GetComponent<RectTransform>().sizeDelta = FourPlayer[i].GetChild(1).GetComponent<RectTransform>().sizeDelta;
           }
       }
       else if(count >=5)
       {
		
           // Starting heights per PlayerID: ids 0 and 1 start at y 21, ids 2 and 3 at y -21, and
           // each further token of the same id sits 5 higher.
           float xLarge = 21;
           float xRight = 21;
           float ySmall = -21;
           float yDown = -21;
           // Walks children from last to first, so the last child of each id gets the starting
           // height. Example: id 0 tokens at indices 4, 2 and 0 get y 21, 26 and 31, keeping x and
           // z from FourPlayer[0].
           for (int i = count - 1; i >= 0; i--)
           {
               // Each child needs a Player component; ids outside 0 to 3 are skipped, and in this
               // branch the token's own children are not repositioned.
               int id= grid.transform.GetChild(i).GetComponent<Player>().PlayerID;
               if(id==0)
               {
                    Vector3 Large = FourPlayer[0].localPosition;
					Large.y = xLarge;
                   grid.transform.GetChild(i).GetComponent<RectTransform>().localPosition =Large;
                   grid.transform.GetChild(i).GetComponent<RectTransform>().sizeDelta = FourPlayer[0].sizeDelta;
					xLarge+= 5;
               }
               else if(id==1)
               {
                   Vector3 Right = FourPlayer[1].localPosition;
					Right.y = xRight;
                   grid.transform.GetChild(i).GetComponent<RectTransform>().localPosition =Right;
                   grid.transform.GetChild(i).GetComponent<RectTransform>().sizeDelta = FourPlayer[1].sizeDelta;
					xRight+= 5;
               }
               else if(id == 2)
               {
                    Vector3 Small = FourPlayer[2].localPosition;
					Small.y = ySmall;
                   grid.transform.GetChild(i).GetComponent<RectTransform>().localPosition =Small;
                   grid.transform.GetChild(i).GetComponent<RectTransform>().sizeDelta = FourPlayer[2].sizeDelta;
					ySmall+= 5;
               }
               else if(id == 3)
               {
                    Vector3 Down = FourPlayer[3].localPosition;
					Down.y = yDown;
                   grid.transform.GetChild(i).GetComponent<RectTransform>().localPosition =Down;
                   grid.transform.GetChild(i).GetComponent<RectTransform>().sizeDelta = FourPlayer[3].sizeDelta;
					yDown+= 5;
               }
           }
       }
    }


    /// <summary>
    /// Same slot copy as SetGridChild for one to four children, using the Win templates; with zero
    /// or five or more children nothing is changed.
    /// </summary>
    public void SetHomeGridChild(GridElement grid)
    {
        int count = 0;
        count = grid.transform.childCount;
        if (count == 1)
        {
            grid.transform.GetChild(0).GetComponent<RectTransform>().localPosition = OnePlayerWin[0].localPosition;
            grid.transform.GetChild(0).GetComponent<RectTransform>().sizeDelta = OnePlayerWin[0].sizeDelta;



            grid.transform.GetChild(0).GetChild(0).GetComponent<RectTransform>().localPosition = OnePlayerWin[0].GetChild(0).localPosition;
            grid.transform.GetChild(0).GetChild(0).GetComponent<RectTransform>().sizeDelta = OnePlayerWin[0].GetChild(0).GetComponent<RectTransform>().sizeDelta;


            grid.transform.GetChild(0).GetChild(1).GetComponent<RectTransform>().localPosition = OnePlayerWin[0].GetChild(1).localPosition;
            grid.transform.GetChild(0).GetChild(1).GetComponent<RectTransform>().sizeDelta = OnePlayerWin[0].GetChild(1).GetComponent<RectTransform>().sizeDelta;
        }
        else if (count == 2)
        {
            for (int i = 0; i < count; i++)
            {
                grid.transform.GetChild(i).GetComponent<RectTransform>().localPosition = TwoPlayerWin[i].localPosition;
                grid.transform.GetChild(i).GetComponent<RectTransform>().sizeDelta = TwoPlayerWin[i].sizeDelta;


                grid.transform.GetChild(i).GetChild(0).GetComponent<RectTransform>().localPosition = TwoPlayerWin[i].GetChild(0).localPosition;
                grid.transform.GetChild(i).GetChild(0).GetComponent<RectTransform>().sizeDelta = TwoPlayerWin[i].GetChild(0).GetComponent<RectTransform>().sizeDelta;


                grid.transform.GetChild(i).GetChild(1).GetComponent<RectTransform>().localPosition = TwoPlayerWin[i].GetChild(1).localPosition;
                grid.transform.GetChild(i).GetChild(1).GetComponent<RectTransform>().sizeDelta = TwoPlayerWin[i].GetChild(1).GetComponent<RectTransform>().sizeDelta;
            }
        }
        else if (count == 3)
        {
            for (int i = 0; i < count; i++)
            {
                grid.transform.GetChild(i).GetComponent<RectTransform>().localPosition = ThreePlayerWin[i].localPosition;
                grid.transform.GetChild(i).GetComponent<RectTransform>().sizeDelta = ThreePlayerWin[i].sizeDelta;


                grid.transform.GetChild(i).GetChild(0).GetComponent<RectTransform>().localPosition = ThreePlayerWin[i].GetChild(0).localPosition;
                grid.transform.GetChild(i).GetChild(0).GetComponent<RectTransform>().sizeDelta = ThreePlayerWin[i].GetChild(0).GetComponent<RectTransform>().sizeDelta;


                grid.transform.GetChild(i).GetChild(1).GetComponent<RectTransform>().localPosition = ThreePlayerWin[i].GetChild(1).localPosition;
                grid.transform.GetChild(i).GetChild(1).GetComponent<RectTransform>().sizeDelta = ThreePlayerWin[i].GetChild(1).GetComponent<RectTransform>().sizeDelta;
            }
        }
        else if (count == 4)
        {
            for (int i = 0; i < count; i++)
            {
                grid.transform.GetChild(i).GetComponent<RectTransform>().localPosition = FourPlayerWin[i].localPosition;
                grid.transform.GetChild(i).GetComponent<RectTransform>().sizeDelta = FourPlayerWin[i].sizeDelta;


                grid.transform.GetChild(i).GetChild(0).GetComponent<RectTransform>().localPosition = FourPlayerWin[i].GetChild(0).localPosition;
                grid.transform.GetChild(i).GetChild(0).GetComponent<RectTransform>().sizeDelta = FourPlayerWin[i].GetChild(0).GetComponent<RectTransform>().sizeDelta;


                grid.transform.GetChild(i).GetChild(1).GetComponent<RectTransform>().localPosition = FourPlayerWin[i].GetChild(1).localPosition;
                grid.transform.GetChild(i).GetChild(1).GetComponent<RectTransform>().sizeDelta = FourPlayerWin[i].GetChild(1).GetComponent<RectTransform>().sizeDelta;
            }
        }
    }




}
