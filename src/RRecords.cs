/*
 * Holds the text fields of one records row; its Start and Update are empty.
 */
using UnityEngine;
using UnityEngine.UI;
[System.Serializable]
public class RRecords : MonoBehaviour
{
    public GameObject Parent;
    public Text txtno;
    public Text txtplayernameid;
    public Text txtmatches;
    public Text txtamount;
   
    void Start()
    {
       
    }
    void Update()
    {
      
    }
   
}
