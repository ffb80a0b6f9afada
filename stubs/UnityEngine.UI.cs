// Stand-in for Unity's UI, events and web request modules (UnityEngine.UI, UnityEngine.Events,
// UnityEngine.EventSystems, UnityEngine.Networking, UnityEngine.Experimental.Rendering): only what
// src/ uses.
using System;
using System.Collections.Generic;
using System.IO;
using System.Net.Http;

namespace UnityEngine.Events
{
    public delegate void UnityAction();

    public class UnityEvent
    {
        List<UnityAction> listeners = new List<UnityAction>();

        public void AddListener(UnityAction call) { listeners.Add(call); }
        public void Invoke() { foreach (UnityAction a in listeners.ToArray()) a(); }
    }
}

namespace UnityEngine.EventSystems { }

namespace UnityEngine.Experimental.Rendering { }

namespace UnityEngine.UI
{
    using UnityEngine.Events;

    public class Button : MonoBehaviour
    {
        public UnityEvent onClick = new UnityEvent();

        // listeners added at run time are not copied with the button
        internal override Component Clone()
        {
            var b = (Button)base.Clone();
            b.onClick = new UnityEvent();
            return b;
        }
    }

    public class Image : MonoBehaviour
    {
        public Sprite sprite;
    }
}

namespace UnityEngine.Networking
{
    public class DownloadHandler
    {
        public string text;
    }

    // reads the URL (a file: URL or a web address) when the request is sent
    public class UnityWebRequest : IDisposable
    {
        public enum Result { InProgress, Success, ConnectionError }

        string url;
        public Result result = Result.InProgress;
        public string error;
        public DownloadHandler downloadHandler = new DownloadHandler();

        public static UnityWebRequest Get(string uri) => new UnityWebRequest { url = uri };

        public UnityWebRequest SendWebRequest()
        {
            try {
                var uri = new Uri(url);
                using (var client = new HttpClient())
                    downloadHandler.text = uri.IsFile ? File.ReadAllText(uri.LocalPath) : client.GetStringAsync(uri).Result;
                result = Result.Success;
            } catch (Exception e) {
                result = Result.ConnectionError;
                error = e.Message;
            }
            return this;
        }

        public void Dispose() { }
    }
}
