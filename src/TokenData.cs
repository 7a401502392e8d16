/*
 * Serializable record pairing a user and player index with four token tile values.
 */
using System;

[Serializable]
public class TokenData
{
    public string userId;
    public int playerIndex;
    public int[] tokenTiles = new int[4];
}
