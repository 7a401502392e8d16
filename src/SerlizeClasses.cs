/*
 * Serializable containers for game data. GameElements groups one seat's tokens, path cells, die
 * button, life and anchors, and Players wraps a token list.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;


public class SerlizeClasses : MonoBehaviour
{
    
}

[Serializable]
public class GameElements
{
    public List<Player> Player;
    public List<GridElement> Way;
    public bool ISAvailable;
    public int Life;
    public Button Dice;
    public bool ISWin;
    public Transform EmojiPos;
    public Transform ChatPos;
}

#region Json classes

[Serializable]
public class Players
{
    public List<Player> gamePlayer;
}

#endregion

/// <summary>
/// Pairs a position with a single uniform scale value.
/// </summary>
[System.Serializable]
public class Transformx
{
    public Vector3 Pos;
    public float Scale;
}
