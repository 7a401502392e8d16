using UnityEngine;
using UnityEngine.UI;

[System.Serializable]
public class TRecords : MonoBehaviour
{
    public GameObject Parent;
    public Text txtNo;
    public Text txtDatetime;
    public Text txtCreditDebit;
    public Text txtStatus;
    public Button btnview;
    // Start is called before the first frame update
    void Start()
    {
        
    }

    // Update is called once per frame
    void Update()
    {
        
    }
}
