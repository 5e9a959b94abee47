// Stand-in for Unity's WWW downloads (HTTP GET, form POST, file:// URLs), asset bundles, Caching and
// SceneManagement. A bundle here is a text file, one scene path a line; a scene loaded from it gets one
// blank placeholder root, since its art is not here. The host builds the scenes it loads by name.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net.Http;
using System.Threading.Tasks;
using UnityEngine.Events;

namespace UnityEngine
{
    public class WWWForm
    {
        internal readonly List<KeyValuePair<string, string>> fields = new List<KeyValuePair<string, string>>();
        public void AddField(string fieldName, string value) { fields.Add(new KeyValuePair<string, string>(fieldName, value)); }
    }

    public class WWW : CustomYieldInstruction, IDisposable
    {
        private static readonly HttpClient Http = new HttpClient();
        private readonly Task<string[]> _request;

        public WWW(string url) : this(url, null) { }

        public WWW(string url, WWWForm form) { _request = Task.Run(() => Fetch(url, form)); }

        /// <summary>Answers { text, error }.</summary>
        private static async Task<string[]> Fetch(string url, WWWForm form)
        {
            try
            {
                if (url.StartsWith("file://")) return new[] { await File.ReadAllTextAsync(new Uri(url).LocalPath), null };
                using (var response = form == null ? await Http.GetAsync(url) : await Http.PostAsync(url, new FormUrlEncodedContent(form.fields)))
                {
                    var body = await response.Content.ReadAsStringAsync();
                    return response.IsSuccessStatusCode ? new[] { body, null } : new[] { body, (int)response.StatusCode + " " + response.ReasonPhrase };
                }
            }
            catch (Exception e)
            {
                return new[] { "", e.Message };
            }
        }

        /// <summary>
        /// The version is ignored and nothing is cached, so each call downloads again, unlike
        /// Unity, which reuses a cached bundle of the same version.
        /// </summary>
        public static WWW LoadFromCacheOrDownload(string url, int version) { return new WWW(url); }

        public bool isDone { get { return _request.IsCompleted; } }
        /// <summary>
        /// Progress jumps from 0 to 1 here, unlike Unity, which reports the downloaded fraction.
        /// </summary>
        public float progress { get { return isDone ? 1f : 0f; } }
        public string error { get { return isDone ? _request.Result[1] : null; } }
        public string text { get { return isDone ? _request.Result[0] : ""; } }
        public AssetBundle assetBundle { get { return isDone && error == null ? new AssetBundle(text) : null; } }
        public override bool keepWaiting { get { return !isDone; } }
        public void Dispose() { }
    }

    public class AssetBundle : Object
    {
        private readonly string[] _scenePaths;
        internal AssetBundle(string text) { _scenePaths = text.Split('\n', StringSplitOptions.RemoveEmptyEntries | StringSplitOptions.TrimEntries); }
        public string[] GetAllScenePaths() { return _scenePaths; }
    }

    public static class Caching
    {
        public static bool ready { get { return true; } }
    }

    public class AsyncOperation : YieldInstruction
    {
        public bool isDone { get; internal set; } = true;
        public float progress { get; internal set; } = 1f;
    }
}

namespace UnityEngine.SceneManagement
{
    public enum LoadSceneMode { Single, Additive }

    public struct Scene
    {
        public Scene(string name) { this.name = name; }
        public string name { get; }
        public int rootCount { get { return GetRootGameObjects().Length; } }
        public GameObject[] GetRootGameObjects() { var n = name; return StandIn.objects.Where(o => o.transform.parent == null && o.sceneName == n).ToArray(); }
    }

    public static class SceneManager
    {
        public static event UnityAction<Scene, LoadSceneMode> sceneLoaded;

        /// <summary>Destroys all but DontDestroyOnLoad objects; the handlers of sceneLoaded build the scene.</summary>
        public static void LoadScene(string sceneName)
        {
            // The old roots are destroyed and sceneLoaded is raised at once here, while Unity's
            // LoadScene finishes in the next frame.
            foreach (var root in StandIn.objects.Where(o => o.transform.parent == null && o.sceneName != StandIn.DontDestroyScene).ToList()) StandIn.DestroyNow(root);
            StandIn.loadingScene = sceneName;
            if (sceneLoaded != null) sceneLoaded(new Scene(sceneName), LoadSceneMode.Single);
        }

        public static AsyncOperation LoadSceneAsync(string sceneName, LoadSceneMode mode)
        {
            var name = Path.GetFileNameWithoutExtension(sceneName);
            var active = StandIn.loadingScene;
            StandIn.loadingScene = name;
            new GameObject(name);
            if (sceneLoaded != null) sceneLoaded(new Scene(name), mode);
            StandIn.loadingScene = active;
            // The operation comes back already done, since the scene was built synchronously
            // above, unlike Unity, where it completes over later frames.
            return new AsyncOperation();
        }

        public static AsyncOperation UnloadSceneAsync(string sceneName)
        {
            foreach (var root in new Scene(sceneName).GetRootGameObjects()) StandIn.DestroyNow(root);
            return new AsyncOperation();
        }

        public static Scene GetSceneByName(string name) { return new Scene(name); }
    }
}
