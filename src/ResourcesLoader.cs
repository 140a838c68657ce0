/*
 * Loads text, bytes, textures and sprites from a plain file path, from Resources, or from the
 * StreamingAssets folder. Streaming paths containing "://" are fetched with WWW and waited on in a
 * spin loop on the calling thread; other streaming paths use File calls directly.
 */
using UnityEngine;
using System.IO;
using System;

public static class ResourcesLoader
{
    public static string LoadFileText(string name)
    {
        return File.ReadAllText(name, System.Text.Encoding.UTF8);
    }

    public static string LoadResourceText(string name)
    {
        // If no asset has this name or it is not a TextAsset, the cast yields null and reading
        // text throws.
        return (Resources.Load(name) as TextAsset).text;
    }

    public static string LoadStreamingText(string name)
    {
        string path = Path.Combine(Application.streamingAssetsPath, name);
        if (path.Contains("://"))
        {
            WWW www = new WWW(path);
            while (!www.isDone)
            {
                Debug.Log(www.progress);
            }
            return www.text;
        }
        else
        {
            return File.ReadAllText(path);
        }
    }

    public static Texture2D LoadStreamingTexture(string name)
    {
        string url = "file://" + Path.Combine(Application.streamingAssetsPath, name);
        WWW www = new WWW(url);
        do { } while (!www.isDone);
        return www.texture;
    }

    public static byte[] LoadStreamingBinaryFile(string name)
    {
        string path = Path.Combine(Application.streamingAssetsPath, name);
        if (path.Contains("://"))
        {
            WWW www = new WWW(path);
            do { } while (!www.isDone);
            return www.bytes;
        }
        else
        {
            return File.ReadAllBytes(path);
        }
    }

    public static Sprite LoadStreamingSprite(string name)
    {
        Texture2D texture = LoadStreamingTexture(name);
        // The rect spans the whole texture and the pivot sits at its centre.
        return Sprite.Create(texture, new Rect(0, 0, texture.width, texture.height), new Vector2(0.5f, 0.5f));
    }

    public static bool HasStreamingText(string name)
    {
        string path = Path.Combine(Application.streamingAssetsPath, name);
        if (path.Contains("://"))
        {
            WWW www = new WWW(path);
            while (!www.isDone)
            {
                Debug.Log(www.progress);
            }
            // Existence means the request finished without an error.
            return String.IsNullOrEmpty(www.error);
        }
        else
        {
            return File.Exists(path);
        }

    }
}
