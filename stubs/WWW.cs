// Stand-in for Unity's WWW and WWWForm (UnityEngine): real requests. file:// reads the file; http and
// https go over HttpClient, a form as a POST. When STUB_SERVERS holds a loopback address (host:port),
// every http(s) URL goes there instead, with its host kept as the first part of the path, so that the
// code's own URLs reach the stand-in servers (see StubServer).
using System;
using System.Collections.Generic;
using System.IO;
using System.Net.Http;
using System.Text;
using System.Text.RegularExpressions;
using System.Threading.Tasks;

namespace UnityEngine
{
    public class WWWForm
    {
        internal List<KeyValuePair<string, string>> fields = new List<KeyValuePair<string, string>>();
        public void AddField(string fieldName, string value) { fields.Add(new KeyValuePair<string, string>(fieldName, value)); }
    }

    public class WWW
    {
        static readonly HttpClient client = new HttpClient { Timeout = TimeSpan.FromSeconds(10) };
        readonly Task<byte[]> task;
        string failure;

        public WWW(string url) : this(url, null) { }

        public WWW(string url, WWWForm form)
        {
            task = url.StartsWith("file://") ? Task.Run(() => File.ReadAllBytes(url.Substring(7))) : Fetch(url, form);
        }

        async Task<byte[]> Fetch(string url, WWWForm form)
        {
            var at = Environment.GetEnvironmentVariable("STUB_SERVERS");
            if (!string.IsNullOrEmpty(at)) url = Regex.Replace(url, "^https?://", "http://" + at + "/");
            var response = form == null ? await client.GetAsync(url) : await client.PostAsync(url, new FormUrlEncodedContent(form.fields));
            if (!response.IsSuccessStatusCode) failure = (int)response.StatusCode + " " + response.ReasonPhrase;
            return await response.Content.ReadAsByteArrayAsync();
        }

        /// <summary>Done once the answer is in; a coroutine waiting on it waits for it (up to the timeout).</summary>
        public bool isDone
        {
            get
            {
                try { task.Wait(TimeSpan.FromSeconds(15)); } catch (AggregateException) { }
                return task.IsCompleted;
            }
        }

        public string error
        {
            get
            {
                if (!isDone) return null;
                if (task.IsFaulted) return task.Exception.GetBaseException().Message;
                return failure;
            }
        }

        public byte[] bytes { get { return isDone && !task.IsFaulted ? task.Result : new byte[0]; } }
        public string text { get { return Encoding.UTF8.GetString(bytes); } }
    }
}

namespace UnityEngine.SceneManagement
{
    using System.Collections.Generic;

    public class SceneManager
    {
        static Dictionary<string, Action> scenes = new Dictionary<string, Action>();
        static List<string> pending = new List<string>();

        /// <summary>The player's side: how the scene of that name is built.</summary>
        public static void Register(string sceneName, Action build) { scenes[sceneName] = build; }

        public static void LoadScene(string sceneName)
        {
            Engine.Print("scene: " + sceneName + " asked for");
            pending.Add(sceneName);
        }

        /// <summary>Builds the scenes asked for in this frame, in turn.</summary>
        internal static void EndFrame()
        {
            var names = pending;
            pending = new List<string>();
            foreach (var name in names)
            {
                if (!scenes.ContainsKey(name))
                {
                    Engine.Print("scene: there is no scene " + name);
                    continue;
                }
                Engine.ClearScene();
                scenes[name]();
                Engine.Print("scene: " + name + " loaded");
            }
        }
    }
}
