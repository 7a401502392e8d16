/*
 * At startup, deserialises a fixed sample response into RootObject. The response holds a status, a
 * message, the local position and a table with room, fee and player count. The table has four user
 * slots, one filled and three empty, each with four tokens at -1.
 */
using UnityEngine;
using OnlinePlayClasses;

public class ConversationTest : MonoBehaviour
{
    public RootObject rootObject;
	// Use this for initialization
	void Start () {
        // Inner quotes are escaped so the whole payload is one C# string literal.
        string data = "{\"status\":1,\"message\":\"Done\",\"table\":{\"room\":\"970\",\"created_by\":\"5c5813e93358d40016cae0e5\",\"room_fee\":500,\"no_of_players\":2,\"users\":[{\"id\":\"5c5813e93358d40016cae0e5\",\"name\":\"sample_player\",\"profile_pic\":\"https://files.example/files/sample_profile.png\",\"position\":0,\"is_active\":true,\"tokens\":[-1,-1,-1,-1]},{\"id\":\"\",\"name\":\"\",\"profile_pic\":\"\",\"position\":1,\"is_active\":false,\"tokens\":[-1,-1,-1,-1]},{\"id\":\"\",\"name\":\"\",\"profile_pic\":\"\",\"position\":2,\"is_active\":false,\"tokens\":[-1,-1,-1,-1]},{\"id\":\"\",\"name\":\"\",\"profile_pic\":\"\",\"position\":3,\"is_active\":false,\"tokens\":[-1,-1,-1,-1]}]},\"position\":0}";
        rootObject = JsonUtility.FromJson<RootObject>(data);
    }
	
	// Update is called once per frame
	void Update () {
		
	}
}
