// Stand-ins for the phone's camera, gallery and share sheet plug-ins (NativeCamera, NativeGallery,
// NativeShare; global namespace). The camera and the gallery hand over the first image file of
// the gallery folder (the setting LUDO_GALLERY), or cancel (a null path) when it is unset or
// holds no image; the answer comes later on the game's thread, as from the phone. NativeShare
// only records what it was given, in NativeShare.Shared.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using UnityEngine;

/// <summary>The phone's photo gallery: a folder named by the environment variable LUDO_GALLERY.</summary>
static class GalleryFolder
{
    static readonly string[] imageExtensions = { ".png", ".jpg", ".jpeg" };

    /// <summary>The first image file in the folder by name, or null (the user cancels).</summary>
    internal static string FirstImage()
    {
        var folder = Environment.GetEnvironmentVariable("LUDO_GALLERY");
        if (string.IsNullOrEmpty(folder) || !Directory.Exists(folder)) return null;
        return Directory.GetFiles(folder).OrderBy(f => f, StringComparer.Ordinal)
            .FirstOrDefault(f => imageExtensions.Contains(Path.GetExtension(f).ToLowerInvariant()));
    }

    /// <summary>Hands the picked file (or null) to the callback inside a later frame.</summary>
    internal static void Pick(Action<string> callback)
    {
        var path = FirstImage();
        Engine.Post(() => callback(path));
    }

    internal static Texture2D Load(string path)
    {
        var texture = new Texture2D(2, 2) { name = Path.GetFileNameWithoutExtension(path) };
        return File.Exists(path) && texture.LoadImage(File.ReadAllBytes(path)) ? texture : null;
    }
}

public static class NativeCamera
{
    /// <summary>"Takes" a photo: the first image of the gallery folder, or null when there is none.</summary>
    public static void TakePicture(Action<string> callback, int maxSize) => GalleryFolder.Pick(callback);

    public static Texture2D LoadImageAtPath(string imagePath, int maxSize, bool markTextureNonReadable, bool generateMipmaps) =>
        GalleryFolder.Load(imagePath);
}

public static class NativeGallery
{
    public static void GetImageFromGallery(Action<string> callback, string title, string mime) => GalleryFolder.Pick(callback);

    public static Texture2D LoadImageAtPath(string imagePath, int maxSize, bool markTextureNonReadable, bool generateMipmaps) =>
        GalleryFolder.Load(imagePath);
}

public class NativeShare
{
    /// <summary>Everything the game shared, oldest first.</summary>
    public static readonly List<NativeShare> Shared = new List<NativeShare>();

    public string Title { get; private set; }
    public string Text { get; private set; }
    public readonly List<string> Files = new List<string>();

    public NativeShare SetTitle(string title) { Title = title; return this; }
    public NativeShare SetText(string text) { Text = text; return this; }
    public NativeShare AddFile(string filePath) { Files.Add(filePath); return this; }
    public void Share() => Shared.Add(this);
}
