using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Holds the text fields for one row of transaction history; TransationListScript fills them.
/// </summary>
public class TransactionsHistoryItemScript : MonoBehaviour
{
    public Text TxnStatus;
    public Text TxnSource;
    public Text TxnAmount;
    public Text DateAndTime;
}
