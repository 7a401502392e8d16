// Stand-in for Unimgpicker (Kakera): the image picker. Show hands the first image of the gallery
// folder (the setting LUDO_GALLERY) to Completed in a later frame on the game's thread; with no
// image the user has cancelled and Completed is not called.
using System;
using UnityEngine;

namespace Kakera
{
    public class Unimgpicker : MonoBehaviour
    {
        public event Action<string> Completed;

        public void Show(string title, string outputFileName, int maxSize) =>
            GalleryFolder.Pick(path => { if (path != null) Completed?.Invoke(path); });
    }
}
