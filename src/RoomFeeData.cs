/*
 * Displays one room-fee option: the fee is shown as text and kept in feeAmountValue.
 */
using UnityEngine;
using UnityEngine.UI;
public class RoomFeeData : MonoBehaviour
{
    public Text FeeAmount;
    public Text PlayerCount;

    public int feeAmountValue;
    public Button FeeAmountSelect;
    public Image SelectedImage;

    public void RoomFeeData_AddValue(int fee)
    {
        FeeAmount.text = fee.ToString();
        feeAmountValue = fee;
    }

    public void RoomFeeData_AddPlayersCountValue(int count)
    {
        // Writes the player-count label, and any exception it raises is ignored.
        try
        {
            PlayerCount.text = "Players: " + count.ToString();
        }
        catch (System.Exception ex) { }
    }

    private void Awake()
    {
        
    }
}
