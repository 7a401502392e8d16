/*
 * Shows move hints as LineRenderer paths: ShowHint fills the renderer matching each start position
 * with the Way squares a dice total would cross, skipping entries of -1, and ClearHint hides them
 * all.
 */
using System.Collections.Generic;
using UnityEngine;

public class HintManager : MonoBehaviour
{
    public static HintManager Instance;
    public List<LineRenderer> Lrs;
    void Start()
    {
        Instance = this;
    }

    void Update()
    {

    }

    public void ShowHint(int id, List<int> Startpos, int DiceTotal)
    {
        List<GridElement> Way = GameManager.Instance.Game[id].Way;
        for (int a = 0; a < Startpos.Count; a++)
        {
            if (Startpos[a] != -1)
            {
                Lrs[a].gameObject.SetActive(true);
                Lrs[a].positionCount = DiceTotal + 1;
                int pointIndex = 0;

                // Covers start through start + DiceTotal inclusive, e.g. start 5 and total 3 give
                // squares 5 to 8, the four positions set above.
                for (int i = Startpos[a] + DiceTotal, b = Startpos[a]; b <= i; b++)
                {
                    Vector3 pos = new Vector3(Way[b].transform.position.x, Way[b].transform.position.y, 0);
                    Lrs[a].SetPosition(pointIndex, pos);
                    pointIndex++;
                    Debug.Log("ShowHint " + a);
                }
                Lrs[a].GetComponent<CurvedLineRenderer>().SetHint();
            }
        }
    }

    public void ClearHint()
    {
        for (int i = 0; i < Lrs.Count; i++)
        {
            Lrs[i].gameObject.SetActive(false);
            Lrs[i].positionCount = 2;
        }
    }
}
