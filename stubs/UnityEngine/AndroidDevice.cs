// Stand-in for the phone's Java side: no JVM, a small table of the Java classes the game names
// (the analytics/push SDK, the Unity activity, share intents, files, the push token service),
// answering as the device would and calling back through the proxies the game passes.
using System;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using System.Text.Json;

namespace UnityEngine
{
    public class AndroidJavaObject : IDisposable
    {
        internal readonly string className;
        internal readonly Dictionary<string, object> state = new Dictionary<string, object>();

        internal AndroidJavaObject(string className, bool isClass)
        {
            this.className = className;
            if (!AndroidDevice.Knows(className))
            {
                Console.Error.WriteLine("AndroidJava: unknown class " + className);
            }
        }

        public AndroidJavaObject(string className, params object[] args) : this(className, false)
        {
            if (className == "java.io.File" && args.Length > 0)
            {
                state["path"] = args[0] as string;
            }
        }

        public void Call(string methodName, params object[] args)
        {
            AndroidDevice.Call(this, methodName, args);
        }

        public T Call<T>(string methodName, params object[] args)
        {
            return AndroidDevice.As<T>(AndroidDevice.Call(this, methodName, args));
        }

        public void CallStatic(string methodName, params object[] args)
        {
            AndroidDevice.CallStatic(className, methodName, args);
        }

        public T CallStatic<T>(string methodName, params object[] args)
        {
            return AndroidDevice.As<T>(AndroidDevice.CallStatic(className, methodName, args));
        }

        public T GetStatic<T>(string fieldName)
        {
            return AndroidDevice.As<T>(AndroidDevice.GetStatic(className, fieldName));
        }

        public void Dispose()
        {
        }
    }

    public class AndroidJavaClass : AndroidJavaObject
    {
        public AndroidJavaClass(string className) : base(className, true)
        {
        }
    }

    public class AndroidJavaProxy
    {
        public readonly string javaInterface;

        public AndroidJavaProxy(string javaInterface)
        {
            this.javaInterface = javaInterface;
        }

        // The Java side calling the interface: the C# method of that name, private ones too.
        public virtual AndroidJavaObject Invoke(string methodName, object[] args)
        {
            MethodInfo m = null;
            for (Type t = GetType(); t != null && m == null; t = t.BaseType)
            {
                m = Array.Find(t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly),
                    x => x.Name == methodName && x.GetParameters().Length == args.Length);
            }
            if (m == null)
            {
                Console.Error.WriteLine($"AndroidJava: unknown proxy method {javaInterface}.{methodName}");
                return null;
            }
            return Runtime.Run(this, m, args) as AndroidJavaObject;
        }
    }

    internal static class AndroidDevice
    {
        const string Sdk = "com.pelsatec.unity.BkUnityUtil", Player = "com.unity3d.player.UnityPlayer", Intent = "android.content.Intent";
        static readonly Dictionary<string, JsonElement> userInfo = new Dictionary<string, JsonElement>();
        static AndroidJavaObject sdk, activity;
        static AndroidJavaProxy pushListener;
        static int eventCount;

        internal static bool Knows(string className)
        {
            return className == Sdk || className == Player || className == Intent || className == "android.net.Uri" || className == "java.io.File"
                || className == "android.app.Activity" || className.EndsWith(".MyFirebaseInstanceIDService");
        }

        internal static T As<T>(object value)
        {
            return value is T t ? t : value == null ? default : (T)Convert.ChangeType(value, typeof(T));
        }

        static object Unknown(string className, string member)
        {
            Console.Error.WriteLine($"AndroidJava: unknown {className}.{member}");
            return null;
        }

        static void Analytics(string text)
        {
            Host.Print("analytics", text);
        }

        internal static object GetStatic(string className, string field)
        {
            if (className == Player && field == "currentActivity")
            {
                return activity ??= new AndroidJavaObject("android.app.Activity");
            }
            if (className == Intent && (field == "ACTION_SEND" || field.StartsWith("EXTRA_")))
            {
                return field == "ACTION_SEND" ? "android.intent.action.SEND" : "android.intent.extra." + field.Substring(6);
            }
            return Unknown(className, field);
        }

        internal static object CallStatic(string className, string method, object[] args)
        {
            switch (className + "." + method)
            {
                case Sdk + ".getInstance":
                    return sdk ??= new AndroidJavaObject(Sdk);
                case Sdk + ".sendPushDetails":
                    Host.Print("push", args[1] as string);
                    ((AndroidJavaProxy)args[2]).Invoke("onBkPushSent", new object[] { true });
                    return null;
                case Sdk + ".disableUser":
                    Analytics("disableUser " + args[1]);
                    ((AndroidJavaProxy)args[2]).Invoke("userStateCompletion", new object[] { true });
                    return null;
                case Sdk + ".registerBkPushListener":
                    pushListener = (AndroidJavaProxy)args[0];
                    return null;
                case Sdk + ".buildEnhancedPushNotification":
                    Host.Print("push", "enhanced " + args[1]);
                    pushListener?.Invoke("onBkPushAction", new object[] { "received", args[1] });
                    return null;
                case Player + ".UnitySendMessage":
                    // The SDK's callbacks come back this way: print each, sent or not.
                    GameObject target = GameObject.Find((string)args[0]);
                    Analytics($"-> {args[0]}.{args[1]}({args[2]})" + (target == null ? ": no such object" : ""));
                    if (target != null)
                    {
                        Runtime.SendMessage(target, (string)args[1], args[2]);
                    }
                    return null;
                case "android.net.Uri.fromFile":
                    AndroidJavaObject uri = new AndroidJavaObject("android.net.Uri");
                    uri.state["path"] = ((AndroidJavaObject)args[0]).state["path"];
                    return uri;
            }
            if (className.EndsWith(".MyFirebaseInstanceIDService") && method == "getToken")
            {
                return "push-token-" + Host.DeviceId;
            }
            return Unknown(className, method);
        }

        internal static object Call(AndroidJavaObject obj, string method, object[] args)
        {
            switch (obj.className + "." + method)
            {
                case Sdk + ".startPelsaTecEngine":
                    Analytics("startPelsaTecEngine");
                    ((AndroidJavaProxy)args[1]).Invoke("onAuthenticationSuccess", Array.Empty<object>());
                    return null;
                case Sdk + ".createEvent":
                    Analytics($"createEvent {args[1]} {args[0]}");
                    return "event-" + ++eventCount;
                case Sdk + ".createPageViewEvent":
                    Analytics($"createPageViewEvent {args[0]} {args[1]}");
                    return "event-" + ++eventCount;
                case Sdk + ".closeEvent":
                    Analytics("closeEvent " + args[0]);
                    return null;
                case Sdk + ".showActivity":
                    Analytics($"showActivity {args[1]} {args[2]}");
                    return null;
                case Sdk + ".showActivityWithId":
                    Analytics("showActivityWithId " + args[0]);
                    return null;
                case Sdk + ".setUserInfo":
                    bool ok = MergeUserInfo(args[0] as string);
                    Analytics("setUserInfo " + args[0]);
                    ((AndroidJavaProxy)args[1]).Invoke("onUserInfoUploaded", new object[] { ok });
                    return null;
                case Sdk + ".getUserInfo":
                    return JsonSerializer.Serialize(userInfo);
                case Sdk + ".terminate":
                case Sdk + ".removeTutorial":
                    Analytics(method);
                    return null;
                case Sdk + ".getAchievements":
                case Sdk + ".getInbox":
                    Analytics(method);
                    return "[]";
                case Intent + ".setAction":
                case Intent + ".setType":
                    obj.state[method] = args[0];
                    return obj;
                case Intent + ".putExtra":
                    obj.state[(string)args[0]] = args[1];
                    return obj;
                case "java.io.File.exists":
                    return obj.state.TryGetValue("path", out object path) && File.Exists(path as string);
                case "android.app.Activity.startActivity":
                    AndroidJavaObject intent = (AndroidJavaObject)args[0];
                    intent.state.TryGetValue("android.intent.extra.TEXT", out object text);
                    Host.Print("share", text + (intent.state.ContainsKey("android.intent.extra.STREAM") ? " [image]" : ""));
                    return null;
            }
            return Unknown(obj.className, method);
        }

        static bool MergeUserInfo(string json)
        {
            try
            {
                using JsonDocument doc = JsonDocument.Parse(json);
                foreach (JsonProperty p in doc.RootElement.EnumerateObject())
                {
                    userInfo[p.Name] = p.Value.Clone();
                }
                return true;
            }
            catch (Exception e) when (e is JsonException || e is InvalidOperationException || e is ArgumentNullException)
            {
                return false;
            }
        }
    }
}
