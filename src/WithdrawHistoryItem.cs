/*
 * Holds the text fields that one withdrawal history row displays.
 */
using UnityEngine;
using UnityEngine.UI;

public class WithdrawHistoryItem : MonoBehaviour
{
    public Text TxnStatus;
    public Text TxnAmount;
    public Text DateAndTime;
    public Text TxnSource;
    public Text UTRNumber;
}
