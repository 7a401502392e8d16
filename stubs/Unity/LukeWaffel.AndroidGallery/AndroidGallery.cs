// Stand-in for LukeWaffel's AndroidGallery: OpenGallery loads the first image of the gallery
// folder (the setting LUDO_GALLERY) and calls back in a later frame on the game's thread, after
// which GetSprite gives it as a sprite; with no image the user has cancelled and there is no call.
using System;
using UnityEngine;

namespace LukeWaffel.AndroidGallery
{
    public class AndroidGallery
    {
        public static AndroidGallery Instance { get; } = new AndroidGallery();

        Texture2D texture;

        public void OpenGallery(Action callback) => GalleryFolder.Pick(path =>
        {
            var loaded = path == null ? null : GalleryFolder.Load(path);
            if (loaded == null) return;
            texture = loaded;
            callback();
        });

        public Sprite GetSprite() =>
            texture == null ? null : Sprite.Create(texture, new Rect(0, 0, texture.width, texture.height), new Vector2(0.5f, 0.5f));
    }
}
