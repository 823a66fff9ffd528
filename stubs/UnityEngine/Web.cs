// Stand-in for the Unity engine (not Unity itself): JsonUtility over public fields, and WWW/WWWForm
// as real HTTP requests. With GAME_SERVER set (e.g. http://127.0.0.1:5000) every request goes to that
// address with its path and query kept.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Net.Http;
using System.Reflection;
using System.Runtime.CompilerServices;
using System.Text;
using System.Text.Json;
using System.Threading.Tasks;

namespace UnityEngine
{
    public static class JsonUtility
    {
        /// <summary>
        /// A JSON array at the root is read into a T array here; Unity's JsonUtility throws unless
        /// the root is an object.
        /// </summary>
        public static T FromJson<T>(string json) { return (T)Read(JsonDocument.Parse(json).RootElement, typeof(T)); }

        static object Read(JsonElement e, Type type)
        {
            if (e.ValueKind == JsonValueKind.Null) return null;
            if (type == typeof(string)) return e.ValueKind == JsonValueKind.String ? e.GetString() : e.GetRawText();
            if (type == typeof(int)) return e.ValueKind == JsonValueKind.Number ? e.GetInt32() : int.Parse(e.GetString(), CultureInfo.InvariantCulture);
            if (type == typeof(float)) return e.ValueKind == JsonValueKind.Number ? e.GetSingle() : float.Parse(e.GetString(), CultureInfo.InvariantCulture);
            if (type == typeof(bool)) return e.ValueKind == JsonValueKind.True;
            if (type.IsArray)
            {
                var items = e.EnumerateArray().Select(x => Read(x, type.GetElementType())).ToList();
                var array = Array.CreateInstance(type.GetElementType(), items.Count);
                for (int i = 0; i < items.Count; i++) array.SetValue(items[i], i);
                return array;
            }
            object target = type.GetConstructor(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, Type.EmptyTypes) != null
                ? Activator.CreateInstance(type, true) : RuntimeHelpers.GetUninitializedObject(type);
            foreach (JsonProperty p in e.EnumerateObject())
            {
                // Only public fields are filled, whatever their type; Unity also fills private
                // [SerializeField] fields and skips nested classes that lack [Serializable].
                FieldInfo f = type.GetField(p.Name, BindingFlags.Instance | BindingFlags.Public);
                if (f != null) f.SetValue(target, Read(p.Value, f.FieldType));
            }
            return target;
        }

        public static string ToJson(object obj) { return Write(obj); }

        static string Write(object value)
        {
            switch (value)
            {
                case null: return "null";
                case string s: return JsonSerializer.Serialize(s);
                case bool b: return b ? "true" : "false";
                case int _: case float _: case double _: return Convert.ToString(value, CultureInfo.InvariantCulture);
                case Array a: return "[" + string.Join(",", a.Cast<object>().Select(Write)) + "]";
            }
            // Writes public fields only; Unity's ToJson also writes private fields marked
            // [SerializeField].
            var fields = value.GetType().GetFields(BindingFlags.Instance | BindingFlags.Public);
            return "{" + string.Join(",", fields.Select(f => JsonSerializer.Serialize(f.Name) + ":" + Write(f.GetValue(value)))) + "}";
        }
    }

    public class WWWForm
    {
        internal readonly List<KeyValuePair<string, string>> fields = new List<KeyValuePair<string, string>>();
        public void AddField(string fieldName, string value) { fields.Add(new KeyValuePair<string, string>(fieldName, value)); }
        public void AddField(string fieldName, int i) { AddField(fieldName, i.ToString(CultureInfo.InvariantCulture)); }
    }

    /// <summary>A real HTTP request: GET, or POST with a form's fields or raw bytes. A coroutine that
    /// yields it resumes once it is done.</summary>
    public class WWW : IDisposable
    {
        static readonly HttpClient client = new HttpClient { Timeout = TimeSpan.FromSeconds(60) };
        readonly Task task;
        string body = "";
        string failure;

        public WWW(string url) : this(url, (HttpContent)null) { }
        public WWW(string url, WWWForm form) : this(url, new FormUrlEncodedContent(form.fields)) { }
        public WWW(string url, byte[] postData) : this(url, new ByteArrayContent(postData)) { }

        WWW(string url, HttpContent content)
        {
            this.url = url;
            task = Send(Networking.ServerAddress.Resolve(url), content);
        }

        async Task Send(string address, HttpContent content)
        {
            try
            {
                HttpResponseMessage response = content == null ? await client.GetAsync(address) : await client.PostAsync(address, content);
                string text = await response.Content.ReadAsStringAsync();
                if (response.IsSuccessStatusCode) body = text;
                else failure = (int)response.StatusCode + " " + response.ReasonPhrase;
            }
            catch (Exception e) { failure = e.Message; }
        }

        public string url { get; }
        public bool isDone { get { return task.IsCompleted; } }
        public string text { get { return isDone ? body : ""; } }
        public string error { get { return isDone ? failure : null; } }
        public void Dispose() { }
    }
}

namespace UnityEngine.Networking
{
    /// <summary>The GAME_SERVER setting: the address every WWW request goes to, path and query kept.</summary>
    static class ServerAddress
    {
        internal static string Resolve(string url)
        {
            string server = Environment.GetEnvironmentVariable("GAME_SERVER");
            if (string.IsNullOrEmpty(server)) return url;
            var uri = new Uri(url);
            return server.TrimEnd('/') + uri.PathAndQuery;
        }
    }
}
