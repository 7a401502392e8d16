using UnityEngine;
using UnityEngine.UI;

[System.Serializable]
public class WRecords : MonoBehaviour
{
    public GameObject Parent;
    public Text txtno;
    public Text txtdatetime;
    public Text txtmode;
    public Text txtamount;
    public Text txtstatus;
    // Start is called before the first frame update
    void Start()
    {
        
    }

    // Update is called once per frame
    void Update()
    {
        
    }
}
