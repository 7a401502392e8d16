/*
 * Holds one leaderboard row's widgets and chooses which rank label it shows.
 */
using UnityEngine;
using UnityEngine.UI;

public class Leaderboarditemscript : MonoBehaviour {

    public Image
        BelowThreeTagBg;
    public Text
        BelowThreeSrNo;

    public Text
        AboveThreeSrNo;

    public Image
        UserImage,
        BG;

    public Text
        Name,
        Balance;

    /// <summary>
    /// Ranks up to 3 show the tagged badge and all others show the plain label, so exactly one
    /// label is visible afterward. Only &lt;= 3 is tested, so 0 and negative ranks also take the
    /// badge path; 4 shows the plain label.
    /// </summary>
    public void SetSrNo(int SrNo)
    {
        if (SrNo <= 3)
        {
            BelowThreeTagBg.gameObject.SetActive(true);
            BelowThreeSrNo.gameObject.SetActive(true);
            AboveThreeSrNo.gameObject.SetActive(false);

            BelowThreeSrNo.text = SrNo.ToString();
        }
        else
        {
            BelowThreeTagBg.gameObject.SetActive(false);
            BelowThreeSrNo.gameObject.SetActive(false);
            AboveThreeSrNo.gameObject.SetActive(true);

            AboveThreeSrNo.text = SrNo.ToString();
        }
    }

}
