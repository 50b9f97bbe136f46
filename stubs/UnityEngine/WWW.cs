// Stand-in for the Unity engine: WWW (done synchronously in the constructor; http(s) through
// Host.Proxy when set, plain file paths read from disk) and JsonUtility (public fields of
// [Serializable] types, lists and arrays included, properties not).
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Http;
using System.Reflection;
using System.Text;
using System.Text.Json;

namespace UnityEngine
{
    public class WWW : CustomYieldInstruction, IDisposable
    {
        static readonly HttpClient direct = new HttpClient { Timeout = TimeSpan.FromSeconds(30) };
        static HttpClient proxied;
        static string proxiedFor;

        public string url { get; }
        public byte[] bytes { get; private set; } = Array.Empty<byte>();
        public string error { get; private set; }
        /// <summary>
        /// isDone is always true here because the request finishes inside the constructor, unlike
        /// Unity's WWW, which reports false until the download has ended.
        /// </summary>
        public bool isDone => true;
        public string text => error == null ? Encoding.UTF8.GetString(bytes) : "";
        /// <summary>
        /// Each call gives a new empty Texture2D whatever was downloaded, unlike Unity, which
        /// builds the texture from the response bytes.
        /// </summary>
        public Texture2D texture => new Texture2D();
        public override bool keepWaiting => false;

        public WWW(string url) : this(url, null, null)
        {
        }

        public WWW(string url, byte[] postData, Dictionary<string, string> headers)
        {
            this.url = url;
            if (url.StartsWith("http://", StringComparison.OrdinalIgnoreCase) || url.StartsWith("https://", StringComparison.OrdinalIgnoreCase))
            {
                Fetch(postData, headers);
                return;
            }
            string path = url.StartsWith("file://", StringComparison.OrdinalIgnoreCase) ? new Uri(url).LocalPath : url;
            if (File.Exists(path))
            {
                bytes = File.ReadAllBytes(path);
            }
            else
            {
                error = "not found";
            }
        }

        static HttpClient Client()
        {
            if (string.IsNullOrEmpty(Host.Proxy))
            {
                return direct;
            }
            if (proxiedFor != Host.Proxy)
            {
                HttpClientHandler handler = new HttpClientHandler { Proxy = new WebProxy(Host.Proxy), UseProxy = true };
                proxied = new HttpClient(handler) { Timeout = TimeSpan.FromSeconds(30) };
                proxiedFor = Host.Proxy;
            }
            return proxied;
        }

        void Fetch(byte[] postData, Dictionary<string, string> headers)
        {
            string target = url;
            if (!string.IsNullOrEmpty(Host.Proxy) && target.StartsWith("https://", StringComparison.OrdinalIgnoreCase))
            {
                // With a proxy set, an https address goes to the proxy as plain http; Unity's WWW
                // sends the address as given.
                target = "http://" + target.Substring("https://".Length);
            }
            HttpRequestMessage request = new HttpRequestMessage(postData == null ? HttpMethod.Get : HttpMethod.Post, target);
            if (postData == null)
            {
                Host.Print("http", "GET " + url);
            }
            else
            {
                string body = OneLine(Encoding.UTF8.GetString(postData));
                Host.Print("http", "POST " + url + " " + (body.Length > 300 ? body.Substring(0, 300) : body));
                request.Content = new ByteArrayContent(postData);
            }
            foreach (KeyValuePair<string, string> h in headers ?? new Dictionary<string, string>())
            {
                if (!request.Headers.TryAddWithoutValidation(h.Key, h.Value))
                {
                    request.Content?.Headers.TryAddWithoutValidation(h.Key, h.Value);
                }
            }
            try
            {
                using HttpResponseMessage response = Client().Send(request);
                bytes = response.Content.ReadAsByteArrayAsync().GetAwaiter().GetResult();
                if (!response.IsSuccessStatusCode)
                {
                    error = (int)response.StatusCode + " " + response.ReasonPhrase;
                }
                // A binary body (an encrypted question file) is shown by its size.
                string shown = response.Content.Headers.ContentType?.MediaType == "application/octet-stream"
                    ? "(" + bytes.Length + " bytes)" : OneLine(Encoding.UTF8.GetString(bytes));
                Host.Print("http", "<- " + (int)response.StatusCode + " " + (shown.Length > 200 ? shown.Substring(0, 200) : shown));
            }
            catch (Exception e)
            {
                error = e.Message;
                Host.Print("http", "<- error " + e.Message);
            }
        }

        static string OneLine(string s)
        {
            return s.Replace("\r", "").Replace('\n', ' ');
        }

        public override void Reset()
        {
        }

        public void Dispose()
        {
        }
    }

    public static class JsonUtility
    {
        /// <summary>
        /// Only public instance fields are written and read, unlike Unity's JsonUtility, which also
        /// takes private fields marked [SerializeField].
        /// </summary>
        const BindingFlags Fields = BindingFlags.Instance | BindingFlags.Public;
        // Strings as Unity writes them: \" and \\ escaped, other characters as they are.
        static readonly JsonSerializerOptions Strings = new JsonSerializerOptions { Encoder = System.Text.Encodings.Web.JavaScriptEncoder.UnsafeRelaxedJsonEscaping };

        public static string ToJson(object obj)
        {
            StringBuilder sb = new StringBuilder();
            WriteObject(sb, obj);
            return sb.ToString();
        }

        public static void FromJsonOverwrite(string json, object objectToOverwrite)
        {
            using JsonDocument doc = JsonDocument.Parse(json);
            ReadObject(doc.RootElement, objectToOverwrite);
        }

        static bool IsSerializable(Type t)
        {
            if (t.IsPrimitive || t == typeof(string) || t.IsEnum)
            {
                return true;
            }
            if (t.IsArray)
            {
                return t.GetArrayRank() == 1 && IsSerializable(t.GetElementType());
            }
            if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>))
            {
                return IsSerializable(t.GetGenericArguments()[0]);
            }
            return t.IsDefined(typeof(SerializableAttribute), false) && !t.IsGenericType && !t.IsAbstract && t.Namespace != "System";
        }

        static IEnumerable<FieldInfo> FieldsOf(Type t)
        {
            return t.GetFields(Fields).Where(f => !f.IsInitOnly && !f.IsDefined(typeof(NonSerializedAttribute)) && IsSerializable(f.FieldType));
        }

        static void WriteObject(StringBuilder sb, object obj)
        {
            sb.Append('{');
            bool first = true;
            foreach (FieldInfo f in FieldsOf(obj.GetType()))
            {
                sb.Append(first ? "" : ",").Append(JsonSerializer.Serialize(f.Name)).Append(':');
                WriteValue(sb, f.GetValue(obj), f.FieldType);
                first = false;
            }
            sb.Append('}');
        }

        static void WriteValue(StringBuilder sb, object value, Type t)
        {
            if (t == typeof(string))
            {
                sb.Append(JsonSerializer.Serialize((string)value ?? "", Strings));
            }
            else if (t == typeof(bool))
            {
                sb.Append((bool)value ? "true" : "false");
            }
            else if (t.IsEnum)
            {
                sb.Append(Convert.ToInt64(value).ToString(CultureInfo.InvariantCulture));
            }
            else if (t == typeof(float) || t == typeof(double))
            {
                sb.Append(Convert.ToDouble(value).ToString("R", CultureInfo.InvariantCulture));
            }
            else if (t.IsPrimitive)
            {
                sb.Append(Convert.ToString(value, CultureInfo.InvariantCulture));
            }
            else if (t.IsArray || t.IsGenericType)
            {
                Type element = t.IsArray ? t.GetElementType() : t.GetGenericArguments()[0];
                sb.Append('[');
                bool first = true;
                foreach (object item in (IEnumerable)value ?? Array.Empty<object>())
                {
                    sb.Append(first ? "" : ",");
                    WriteValue(sb, item, element);
                    first = false;
                }
                sb.Append(']');
            }
            else
            {
                WriteObject(sb, value ?? Activator.CreateInstance(t, true));
            }
        }

        static void ReadObject(JsonElement e, object target)
        {
            if (e.ValueKind != JsonValueKind.Object)
            {
                return;
            }
            foreach (FieldInfo f in FieldsOf(target.GetType()))
            {
                if (e.TryGetProperty(f.Name, out JsonElement v))
                {
                    f.SetValue(target, ReadValue(v, f.FieldType, f.GetValue(target)));
                }
            }
        }

        static object ReadValue(JsonElement v, Type t, object current)
        {
            if (t == typeof(string))
            {
                return v.ValueKind == JsonValueKind.String ? v.GetString() : v.ValueKind == JsonValueKind.Null ? "" : v.GetRawText();
            }
            if (t == typeof(bool))
            {
                return v.ValueKind == JsonValueKind.True || (v.ValueKind == JsonValueKind.String && bool.TryParse(v.GetString(), out bool b) && b)
                    || (v.ValueKind == JsonValueKind.Number && v.GetDouble() != 0);
            }
            if (t.IsPrimitive || t.IsEnum)
            {
                double d = v.ValueKind == JsonValueKind.Number ? v.GetDouble()
                    : v.ValueKind == JsonValueKind.String && double.TryParse(v.GetString(), NumberStyles.Float, CultureInfo.InvariantCulture, out double p) ? p : 0;
                return t.IsEnum ? Enum.ToObject(t, (long)d) : Convert.ChangeType(t == typeof(float) || t == typeof(double) ? d : Math.Truncate(d), t, CultureInfo.InvariantCulture);
            }
            if (t.IsArray || t.IsGenericType)
            {
                Type element = t.IsArray ? t.GetElementType() : t.GetGenericArguments()[0];
                IList list = (IList)Activator.CreateInstance(typeof(List<>).MakeGenericType(element));
                if (v.ValueKind == JsonValueKind.Array)
                {
                    foreach (JsonElement item in v.EnumerateArray())
                    {
                        list.Add(ReadValue(item, element, null));
                    }
                }
                if (!t.IsArray)
                {
                    return list;
                }
                Array array = Array.CreateInstance(element, list.Count);
                list.CopyTo(array, 0);
                return array;
            }
            object obj = current ?? Activator.CreateInstance(t, true);
            ReadObject(v, obj);
            return obj;
        }
    }
}
