using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// One emoji of the online game's picker: the frames EmojiAnimation plays.
/// </summary>
[Serializable]
public class Emoji
{
    public List<Sprite> sprites;
}
