using UnityEngine;

public class MultiplayerGameConfig : MonoBehaviour {

		/// <summary>
		/// Shared match settings read across screens; they persist until overwritten.
		/// </summary>
		public static bool
			PublicTable = false,        //true for public, false for private
				AlreadyJoined = false;
		public static int
				NumberOfPlayers = 2,    //To hold number of players
				Color = 1;              //To hold Id of color
  public static float GameFee = 0;      //To hold the entry fee of the game
  public static float WinAmount = 0;    //To hold the win amount of the game
  public static string RoomCode = "";   //To hold game code to join private game

}
