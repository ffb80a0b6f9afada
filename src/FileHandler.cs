/*
 * Copies a file from StreamingAssets to persistentDataPath. When the path looks like a URL, it
 * reads the file through UnityWebRequest; otherwise it reads the file directly.
 * ReadAndSaveTextFile returns the destination path at once. In the URL case the file is written
 * later by the coroutine, so it may not exist yet when the path is returned.
 */
using System.IO;
using System.Collections;
using UnityEngine;
using UnityEngine.Networking;

public class FileHandler: MonoBehaviour {
    public string ReadAndSaveTextFile(string fileName) {
        string filePath = Path.Combine(Application.streamingAssetsPath, fileName);
        string destinationPath = Path.Combine(Application.persistentDataPath, fileName);

        if (filePath.Contains("://") || filePath.Contains(":///")) {
            // Android or some other platform that requires UnityWebRequest
            StartCoroutine(ReadFileFromWeb(filePath, destinationPath));
        } else {
            // Other platform, can access file directly
            string fileContents = File.ReadAllText(filePath);
            SaveToLocalStorage(destinationPath, fileContents);
        }

        return destinationPath;
    }

    private IEnumerator ReadFileFromWeb(string filePath, string destinationPath) {
        using (UnityWebRequest request = UnityWebRequest.Get(filePath)) {
            yield return request.SendWebRequest();

            if (request.result == UnityWebRequest.Result.Success) {
                SaveToLocalStorage(destinationPath, request.downloadHandler.text);
            } else {
                Debug.LogError("Error reading file from " + filePath + ": " + request.error);
            }
        }
    }

    /// <summary>
    /// Write errors are caught and logged rather than thrown, so callers see no failure beyond the
    /// log.
    /// </summary>
    private void SaveToLocalStorage(string destinationPath, string fileContents) {
        try {
            File.WriteAllText(destinationPath, fileContents);
            Debug.Log("File saved successfully to " + destinationPath);
        } catch (System.Exception e) {
            Debug.LogError("Error saving file to " + destinationPath + ": " + e.Message);
        }
    }
}
