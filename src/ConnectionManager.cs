using UnityEngine;
using System.Collections;
using System.IO;

/// <summary>
/// Persistent downloader: tells whether the device is online and fetches files through WWW,
/// keeping downloaded textures in local storage.
/// </summary>
public class ConnectionManager : MonoBehaviour
{
    public delegate void FileCallback(object file);
    public delegate void RequestCallback(WWW request);

    // Folder under Application.persistentDataPath that holds the stored copies.
    private const string STORAGE_FOLDER = "Storage";

    private static ConnectionManager instance = null;

    public static ConnectionManager GetInstance()
    {
        return instance;
    }
    //--------------------------------------------------------------

    void Awake()
    {
        // First instance wins; a later copy brought in by a scene load destroys itself.
        if (instance == null)
        {
            instance = this;
        }
        else
        {
            Destroy(gameObject);
            return;
        }

        DontDestroyOnLoad(this);
    }
    //--------------------------------------------------------------

    public static bool HasConnection()
    {
        return Application.internetReachability != NetworkReachability.NotReachable;
    }
    //--------------------------------------------------------------

    /// <summary>
    /// Calls back with the texture stored as name + extension, or, when there is no stored copy
    /// yet, downloads baseUrl/fileName + extension, stores it and calls back with it. Calls back
    /// with null if the download fails.
    /// </summary>
    public void GetTextureWithStorage(string baseUrl, string name, string fileName, string extension, FileCallback callback)
    {
        StartCoroutine(LoadTexture(baseUrl, name, fileName, extension, callback));
    }
    //--------------------------------------------------------------

    /// <summary>
    /// Downloads the url and calls back with the finished request, or with null if it failed.
    /// </summary>
    public void GetFile(string url, RequestCallback callback)
    {
        StartCoroutine(LoadFile(url, callback));
    }
    //--------------------------------------------------------------

    private IEnumerator LoadTexture(string baseUrl, string name, string fileName, string extension, FileCallback callback)
    {
        string folder = Path.Combine(Application.persistentDataPath, STORAGE_FOLDER);
        string path = Path.Combine(folder, name + extension);

        if (File.Exists(path))
        {
            Texture2D stored = new Texture2D(4, 4);
            stored.LoadImage(File.ReadAllBytes(path));
            stored.name = name;
            callback(stored);
            yield break;
        }

        WWW request = new WWW(baseUrl + "/" + fileName + extension);
        yield return request;

        if (request.error != null)
        {
            callback(null);
            yield break;
        }

        Directory.CreateDirectory(folder);
        File.WriteAllBytes(path, request.bytes);

        callback(request.texture);
    }
    //--------------------------------------------------------------

    private IEnumerator LoadFile(string url, RequestCallback callback)
    {
        WWW request = new WWW(url);
        yield return request;

        callback(request.error == null ? request : null);
    }
}
