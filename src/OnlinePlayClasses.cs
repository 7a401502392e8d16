/*
 * The online game's socket payloads, read with JsonUtility, so they are plain serializable fields
 * named after the JSON keys; WinUserModel is the result row of the local games.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace OnlinePlayClasses
{
    /// <summary>
    /// A table reply (joinTable, the start of a game): the table and this player's seat.
    /// </summary>
    [Serializable]
    public class RootObject
    {
        public int status;
        public string message;
        public Table table;
        public int position;
        /// <summary>
        /// Seconds the lobby waits for players; 0 is replaced by 60.
        /// </summary>
        public int timerStart;
        public bool game_started;
        /// <summary>
        /// Seconds of the running turn's timer when a game is rejoined.
        /// </summary>
        public float turn_start_at;
        public int dice;
    }

    [Serializable]
    public class Table
    {
        public string room;
        public string created_by;
        public string numeric_created_by;
        public float room_fee;
        public int no_of_players;
        /// <summary>
        /// "PUB" for a public table; a private table shows its room code.
        /// </summary>
        public string room_type;
        public int current_turn;
        public List<User> users;
    }

    /// <summary>
    /// One seat; an empty seat has an empty id.
    /// </summary>
    [Serializable]
    public class User
    {
        public string id;
        public string numeric_id;
        public string name;
        public string profile_pic;
        public int avatar;
        public int position;
        public bool is_active;
        public bool is_left;
        public bool is_done;
        public int life;
        public int rank;
        /// <summary>
        /// Path index of each of the seat's four tokens; -1 is the yard.
        /// </summary>
        public List<int> tokens;
    }

    [Serializable]
    public class KillElements
    {
        public List<DeadToken> dead_tokens;
    }

    /// <summary>
    /// A captured token: the seat it belongs to and its index among that seat's tokens.
    /// </summary>
    [Serializable]
    public class DeadToken
    {
        public int user;
        public int token;
    }

    [Serializable]
    public class GameRanks
    {
        public List<GameData> game_data;
    }

    /// <summary>
    /// One seat's result at the end of a game; rank 0 means unranked.
    /// </summary>
    [Serializable]
    public class GameData
    {
        public int player_index;
        public string name;
        public int rank;
        public float amount;
    }

    [Serializable]
    public class WinUserModel
    {
        public string name;
        public Texture2D texture;
        public int TotalPoints;
    }
}
