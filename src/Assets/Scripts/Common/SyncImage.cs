/*
 * Puts remote images into UI Image components, using a disk cache under
 * persistentDataPath/ImageCache/. Instance creates, on first use, a GameObject that survives scene
 * loads, adds this component and calls Init to create the cache folder. SetAsyncImage picks a
 * coroutine by whether a file named after url.GetHashCode() exists: LoadLocalImage reads it
 * through a file URL, while DownloadImage fetches the URL, saves it as PNG under that name and
 * sets the sprite. Coroutines run on this singleton, so a scene change does not stop them.
 */
using UnityEngine;
using System.IO;
using System.Collections;
using UnityEngine.UI;

public class SyncImage : MonoBehaviour
{

    private static SyncImage _instance = null;

    public static SyncImage Instance
    {
        get
        {
            if (_instance == null)
            {
                GameObject o = new GameObject("AsyncImageDownload");
                _instance = o.AddComponent<SyncImage>();
                DontDestroyOnLoad(o);
                _instance.Init();
            }
            return _instance;
        }
    }

    public bool Init()
    {
        if (!Directory.Exists(Application.persistentDataPath + "/ImageCache/"))
        {
            Directory.CreateDirectory(Application.persistentDataPath + "/ImageCache/");
        }
        return true;
    }


    /// <summary>
    /// Set the icon image by URL
    /// </summary>
    /// <param name="url">URL of image</param>
    /// <param name="image">Image component whose sprite will be set</param>
    public void SetAsyncImage(string url, Image image)
    {
        // The cache file name is the hash's decimal text, so equal URL strings share one file.
        if (!File.Exists(path + url.GetHashCode()))
        {
            StartCoroutine(DownloadImage(url, image));
            return;
        }
        else
        {
            StartCoroutine(LoadLocalImage(url, image));
            return;
        }
    }

    private IEnumerator DownloadImage(string url, Image image)
    {
        Debug.Log("downloading new image:" + path + url.GetHashCode());
        WWW www = new WWW(url);
        yield return www;

        // On error nothing is written or assigned and the Image keeps its current sprite; the
        // request is disposed either way.
        if (www.isDone && www.error == null)
        {
            Texture2D texture = www.texture;
            byte[] bytes = texture.EncodeToPNG();

            File.WriteAllBytes(path + url.GetHashCode(), bytes);

            // Uses the whole texture with the pivot at its bottom-left corner.
            Sprite sprite = Sprite.Create(texture, new Rect(0, 0, texture.width, texture.height), new Vector2(0, 0));
            image.sprite = sprite;
        }
        www.Dispose();
    }

    private IEnumerator LoadLocalImage(string url, Image image)
    {
        string filePath = "file:///" + path + url.GetHashCode();
        Debug.Log("getting local image:" + filePath);
        WWW www = new WWW(filePath);
        yield return www;
        if (www.isDone && www.error == null)
        {
            Texture2D texture = www.texture;
            Sprite sprite = Sprite.Create(texture, new Rect(0, 0, texture.width, texture.height), new Vector2(0, 0));
            image.sprite = sprite;
        }
        www.Dispose();
    }

    public string path
    {
        get
        {
            return Application.persistentDataPath + "/ImageCache/";
        }
    }
}
