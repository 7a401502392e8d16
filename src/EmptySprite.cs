/*
 * Loads a shared sprite from Resources on first request, and checks whether a given sprite is that
 * one.
 */
using UnityEngine;

public static class EmptySprite
{
    private static Sprite instance;

    public static Sprite Get()
    {
        if (instance == null)
            instance = Resources.Load<Sprite>("procedural_ui_image_default_sprite");

        return instance;
    }

    public static bool IsEmptySprite(Sprite s)
    {
        return Get() == s;
    }
}
