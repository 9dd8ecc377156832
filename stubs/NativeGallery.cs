// Stand-in for the NativeGallery plug-in (global namespace): the photo picker hands back the path the
// host or a test set in NativeGallery.PickedPath (null: the user cancelled), and images load from files.
using System.IO;
using System.Runtime.CompilerServices;
using UnityEngine;

public static class NativeGallery
{
    public enum Permission { Denied = 0, Granted = 1, ShouldAsk = 2 }
    public delegate void MediaPickCallback(string path);

    /// <summary>The stand-in's own: the file the user picks, or null when the picker is cancelled.</summary>
    public static string PickedPath;
    /// <summary>The stand-in's own: the answer to the permission request; without Granted nothing is picked.</summary>
    public static Permission PermissionResult = Permission.Granted;

    [ModuleInitializer]
    internal static void Hook() { Engine.ResetStatics += () => { PickedPath = null; PermissionResult = Permission.Granted; }; }

    /// <summary>Calls back at once with PickedPath when permission is granted; returns the permission.</summary>
    public static Permission GetImageFromGallery(MediaPickCallback callback, string title = "", string mime = "image/*", int maxSize = -1)
    {
        if (PermissionResult == Permission.Granted && callback != null) callback(PickedPath);
        return PermissionResult;
    }

    /// <summary>Reads a PNG or JPEG file into a texture, shrunk to fit maxSize; null when it can't be read.</summary>
    public static Texture2D LoadImageAtPath(string imagePath, int maxSize = -1, bool markTextureNonReadable = true, bool generateMipmaps = true, bool linearColorSpace = false)
    {
        if (string.IsNullOrEmpty(imagePath) || !File.Exists(imagePath))
        {
            Debug.LogError("Image not found at path: " + imagePath);
            return null;
        }
        var tex = new Texture2D(2, 2) { name = Path.GetFileNameWithoutExtension(imagePath) };
        if (!tex.LoadImage(File.ReadAllBytes(imagePath)))
        {
            Object.DestroyImmediate(tex);
            return null;
        }
        if (maxSize > 0 && (tex.width > maxSize || tex.height > maxSize))
        {
            float f = (float)maxSize / Mathf.Max(tex.width, tex.height);
            tex.width = Mathf.Max(1, (int)(tex.width * f));
            tex.height = Mathf.Max(1, (int)(tex.height * f));
        }
        return tex;
    }
}
