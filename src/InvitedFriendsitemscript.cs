/*
 * Holds the widgets for one row of the invited-friends list, for other code to assign.
 */
using UnityEngine;
using UnityEngine.UI;

public class InvitedFriendsitemscript : MonoBehaviour {

		public Text
				SrNo;

		public Image
				UserImage,
				HorizontalLineImg;

		public Text
				Name,
				Commission,
				Total;

}
