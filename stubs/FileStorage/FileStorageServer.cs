// Stand-in for the file storage server: a folder per service under a root folder, answered a frame later; a missing file answers 404.
using System;
using System.Collections;
using System.IO;
using UnityEngine;

public class FileStorageServer : MonoBehaviour
{
    private static FileStorageServer _loop;

    /// <summary>The served folder: FILE_STORAGE_ROOT, else the Storage folder shipped beside the program.</summary>
    public static string root { get; set; } = Environment.GetEnvironmentVariable("FILE_STORAGE_ROOT")
        ?? Path.Combine(AppContext.BaseDirectory, "FileStorage", "Storage");

    /// <summary>On the next frame: the bytes of service/path and 200, else null and 404 (0 when offline).</summary>
    public static void Request(string service, string path, Action<byte[], long> onResponse)
    {
        if (!_loop)
        {
            var go = new GameObject("FileStorageServer");
            DontDestroyOnLoad(go);
            _loop = go.AddComponent<FileStorageServer>();
        }
        _loop.StartCoroutine(Respond(Path.Combine(root, service, path), onResponse));
    }

    private static IEnumerator Respond(string file, Action<byte[], long> onResponse)
    {
        yield return null;
        if (Application.internetReachability == NetworkReachability.NotReachable)
        {
            onResponse(null, 0);
        }
        else
        {
            var found = File.Exists(file);
            onResponse(found ? File.ReadAllBytes(file) : null, found ? 200 : 404);
        }
    }
}
