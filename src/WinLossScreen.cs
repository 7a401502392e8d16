/*
 * Fills in and reveals the end-of-match result panels for several game modes. The win panel lists
 * players in the winners slots and the loss panel in the lossers slots. Each entry point decides
 * which panel to slide in and which slots to hide from the player count. Instance is set only
 * while the component is enabled. Win and loss totals come from CurrentUser, with losses worked
 * out as matches minus wins.
 */
using Kakera;
using OnlinePlayClasses;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

public class WinLossScreen : MonoBehaviour
{
    public static WinLossScreen Instance;

    [Header("Win")]
    public GameObject WinUI;
    public List<WinnerUI> winners;
    public Text txtwinuserrank;
    public Text txtwinuseramount;
    public Text txtwinroomcode;

    public Text txtwintotalwin;
    public Text txtwintotalloss;

    public Image WinCoin;
    public List<Sprite> WinSprite;
    public ParticleSystem WinParticle, particleSystem;

    [Header("Loss")]
    public GameObject LossUI;
    public List<LosserUI> lossers;
    public Text txtlossroomcode;

    
    /// <summary>
    /// Instance follows the enabled state, so it is null while this component is disabled.
    /// </summary>
    private void OnEnable()
    {
        Instance = this;
    }
    private void OnDisable()
    {
        Instance = null;
    }

    /// <summary>
    /// id is the finishing rank. Ranks 1 to 3 get a rank label and particles. id also indexes
    /// WinSprite at id-1, so id 2 shows WinSprite[1]; it must be at least 1 and within WinSprite's
    /// count. Any other id keeps the previous rank text.
    /// </summary>
    public void ShowWinner(int id, int amount, string roomid)
    {
        WinCoin.sprite = WinSprite[id-1];
        switch (id)
        {
            case 1:
                txtwinuserrank.text = "1st Winner";
                WinParticle.Play();
                break;
            case 2:
                txtwinuserrank.text = "2nd Winner";
                WinParticle.Play();
                break;
            case 3:
                txtwinuserrank.text = "3rd Winner";
                WinParticle.Play();
                break;
        }

        txtwinuseramount.text = "you've won " + amount.ToString() + " coins";

        txtwintotalwin.text = CurrentUser.TotalWin.ToString();
        // Losses are matches minus wins, so 10 matches with 4 wins shows 6.
        int totalLoss = CurrentUser.TotalMatch - CurrentUser.TotalWin;
        txtwintotalloss.text = totalLoss.ToString();
        
    }


    /// <summary>
    /// winners holds player ids in finishing order, and UIPlayer is indexed by player id. The local
    /// player counts as the winner only when first in winners; otherwise the loss panel lists the
    /// finishers.
    /// </summary>
    public void ShowLocalWinnerLosser(List<int> winners, int LOCALPLAYERID, List<PlayerUI> UIPlayer, int noofplayer = 2)
    {
        txtwinuseramount.text = "";
        txtwinroomcode.text = "";

        txtwintotalwin.text = CurrentUser.TotalWin.ToString();
        int totalLoss = CurrentUser.TotalMatch - CurrentUser.TotalWin;
        txtwintotalloss.text = totalLoss.ToString();

        for (int i = 0; i < lossers.Count; i++)
        {
            lossers[i].txtWinamount.text = "";
        }

        for (int i = 0; i < winners.Count; i++)
        {
            if (LOCALPLAYERID == winners[i] && i == 0)
            {
                WinUI.SetActive(true);
                // In 2- and 3-player games, the rank line names the user instead of showing "1st
                // Winner".
                if (noofplayer == 2|| noofplayer==3)
                {
                    txtwinuserrank.text = CurrentUser.Name + " is Winner";
                }
                else
                {
                    txtwinuserrank.text = "1st Winner";
                }

                WinParticle.Play();
                particleSystem.Play();
                return;

            }
        }

        ShowLossUI();
        txtlossroomcode.text = "";

        // Outside 4-player games the middle loss slots 1 and 2 are hidden, leaving slot 0 for a
        // winner and slot 3 for the local player. This class never reactivates a hidden slot.
        if (noofplayer != 4)
        {
            lossers[1].Parent.SetActive(false);
            lossers[2].Parent.SetActive(false);
        }

        // With one winner, slot 0 shows that winner, and slot 3 the local player's name and
        // picture.
        if (winners.Count==1)
        {
            lossers[0].txtName.text = UIPlayer[winners[0]].txtPlayerName.text;
            lossers[3].txtName.text = UIPlayer[LOCALPLAYERID].txtPlayerName.text;
            lossers[3].ProfilePic.texture = UIPlayer[LOCALPLAYERID].ProfilePic.texture;
            lossers[0].ProfilePic.texture = UIPlayer[winners[0]].ProfilePic.texture;
        }
        else
        {
            // Several winners fill the slots from 0 in finishing order. Slot 3 then gets the local
            // player's picture, set after the loop, so it overrides any winner placed there.
            for (int i=0; i < winners.Count;i++)
            {
                lossers[i].txtName.text = UIPlayer[winners[i]].txtPlayerName.text;
                lossers[i].ProfilePic.texture = UIPlayer[winners[i]].ProfilePic.texture;
            }

            lossers[3].ProfilePic.texture = UIPlayer[LOCALPLAYERID].ProfilePic.texture;
        }

        txtlossroomcode.text = "";
    }

    /// <summary>
    /// Results arrive as GameData rows with a rank and a player_index, and UIPlayer is indexed by
    /// player_index. The local player wins only with rank 1, and then winner slots are filled by
    /// rank. Otherwise the loss panel is filled the same way and shows the room code.
    /// </summary>
    public void ShowLocalWinnerLosserOnline(List<GameData> gamedata, int LOCALPLAYERID, List<PlayerUI> UIPlayer, int noofplayer = 2)
    {
        txtwinuseramount.text = "";

        txtwinroomcode.text = "Room Code : " + OnLineGameManager.Instance.rootObject.table.room;
        txtwintotalwin.text = CurrentUser.TotalWin.ToString();
        int totalLoss = CurrentUser.TotalMatch - CurrentUser.TotalWin;
        txtwintotalloss.text = totalLoss.ToString();

        // Slots past the player count are hidden: 2 players hide slots 2 and 3, and 3 players hide
        // slot 3.
        if (noofplayer == 2)
        {
            winners[2].gameObject.SetActive(false);
            winners[3].gameObject.SetActive(false);

            lossers[2].gameObject.SetActive(false);
            lossers[3].gameObject.SetActive(false);
        }
        else if (noofplayer == 3)
        {
            winners[3].gameObject.SetActive(false);
            lossers[3].gameObject.SetActive(false);
        }
       
       
        for (int i = 0; i < lossers.Count; i++)
        {
            lossers[i].txtWinamount.text = "";
        }

        for (int i = 0; i < gamedata.Count; i++)
        {
            if (LOCALPLAYERID == gamedata[i].player_index && gamedata[i].rank != 0 && gamedata[i].rank == 1)
            {
                ShowWinUI();

                winners[0].txtName.text = gamedata[i].name;
                // Only the rank-1 amount gets a plus sign.
                winners[0].txtWinamount.text = "+" + gamedata[i].amount.ToString();
                winners[0].ProfilePic.texture = UIPlayer[gamedata[i].player_index].ProfilePic.texture;

                if (noofplayer >= 2)
                {
                    // Rows are looked up by rank. If a rank is absent, filling stops there, and
                    // later slots keep their previous contents.
                    GameData g1 = gamedata.FirstOrDefault(e => e.rank == 2);
                    if (g1 == null)
                        return;
                    winners[1].txtName.text = g1.name;
                    winners[1].txtWinamount.text = g1.amount.ToString() ?? "";
                    winners[1].ProfilePic.texture = UIPlayer[g1.player_index].ProfilePic.texture;
                }

                if (noofplayer >= 3)
                {
                    GameData g2 = gamedata.FirstOrDefault(e => e.rank == 3);
                    if (g2 == null)
                        return;
                    winners[2].txtName.text = g2.name;
                    winners[2].txtWinamount.text = g2.amount.ToString() ?? "";
                    winners[2].ProfilePic.texture = UIPlayer[g2.player_index].ProfilePic.texture;
                }
                if (noofplayer == 4)
                {
                    GameData g3 = gamedata.FirstOrDefault(e => e.rank == 4);
                    if (g3 == null)
                        return;
                    winners[3].txtName.text = g3.name;
                    winners[3].txtWinamount.text = g3.amount.ToString() ?? "";
                    winners[3].ProfilePic.texture = UIPlayer[g3.player_index].ProfilePic.texture;
                }
                return;
            }
        }

        ShowLossUI();
        txtlossroomcode.text = "Room Code : " +OnLineGameManager.Instance.rootObject.table.room;
        
        if (noofplayer >= 2)
        {
            GameData g0 = gamedata.FirstOrDefault(e => e.rank == 1);
            lossers[0].txtName.text = g0.name;
            lossers[0].txtWinamount.text = "+" + g0.amount.ToString();
            lossers[0].ProfilePic.texture = UIPlayer[g0.player_index].ProfilePic.texture;

            GameData g1 = gamedata.FirstOrDefault(e => e.rank == 2);
            if (g1 == null)
                return;
            lossers[1].txtName.text = g1.name;
            lossers[1].txtWinamount.text = g1.amount.ToString() ?? "";
            lossers[1].ProfilePic.texture = UIPlayer[g1.player_index].ProfilePic.texture;
        }

        if (noofplayer >= 3)
        {
            GameData g2 = gamedata.FirstOrDefault(e => e.rank == 3);
            if (g2 == null)
                return;
            lossers[2].txtName.text = g2.name;
            lossers[2].txtWinamount.text = g2.amount.ToString() ?? "";
            lossers[2].ProfilePic.texture = UIPlayer[g2.player_index].ProfilePic.texture;
        }
        if (noofplayer == 4)
        {
            GameData g3 = gamedata.FirstOrDefault(e => e.rank == 4);
            if (g3 == null)
                return;
            lossers[3].txtName.text = g3.name;
            lossers[3].txtWinamount.text = g3.amount.ToString() ?? "";
            lossers[3].ProfilePic.texture = UIPlayer[g3.player_index].ProfilePic.texture;
        }
    }

    public void ShowComputerGameWinnerLooser(List<WinUserModel> players)
    {
        // players is in finishing order and must have at least as many entries as winners, since
        // slot b on both panels is filled from players[b].
        int no = ComputerPlayConfig.NumberOfPlayers;
        if (no == 2)
        {
            winners[2].gameObject.SetActive(false);
            winners[3].gameObject.SetActive(false);

            lossers[2].gameObject.SetActive(false);
            lossers[3].gameObject.SetActive(false);
        }
        for (int b = 0; b < winners.Count; b++)
        {
            winners[b].txtName.text = players[b].name;
            winners[b].ProfilePic.texture = players[b].texture;
            lossers[b].txtName.text = players[b].name;
            lossers[b].ProfilePic.texture = players[b].texture;
        }

        // The user wins when the first-placed entry is named "You". In a 2-player game, winner
        // slot 1 is then relabelled "Computer".
        if (players[0].name == "You")
        {
           ShowWinUI();
            if (no == 2)
            {
                winners[1].txtName.text = "Computer";
            }

        }
        else
        {
            ShowLossUI();
        }

    }
    /// <summary>
    /// Pass-and-play always shows the loss panel, listing players in order; slots past the player
    /// count are hidden as in the online case.
    /// </summary>
    public void ShowLocalGameWinnerLooser(List<WinUserModel> players)
    {
        int no = PassPlayGameConfig.NumberOfPlayers;
        if (no == 2)
        {
            lossers[2].gameObject.SetActive(false);
            lossers[3].gameObject.SetActive(false);
        }
        else if (no == 3)
        {
            lossers[3].gameObject.SetActive(false);
        }
        // The loop runs to winners.Count, so players and lossers need at least that many entries.
        for (int b = 0; b < winners.Count; b++)
        {
            lossers[b].txtName.text = players[b].name;
            lossers[b].ProfilePic.texture = players[b].texture;
        }



        ShowLossUI();

    }

    /// <summary>
    /// The win panel slides in from right to left over 0.7 seconds, and the loss panel slides the
    /// opposite way.
    /// </summary>
    private void ShowWinUI()
    {
        AnimationHandler.instance.SlideAnimation(WinUI, true, AnimationType.SlideRightToLeft, 0.7f);
    }

    private void ShowLossUI()
    {
        AnimationHandler.instance.SlideAnimation(LossUI, true, AnimationType.SlideLeftToRight, 0.7f);
    }

}
