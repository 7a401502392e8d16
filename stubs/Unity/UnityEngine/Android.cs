// Stand-in for Unity's Android bridge (AndroidJavaObject, AndroidJavaClass, AndroidJavaProxy,
// AndroidJavaRunnable). There is no Java VM here: every call does nothing and returns nothing, but
// for the intents the game starts (an Intent keeps its action, data, type and extras,
// Intent.createChooser wraps it, UnityPlayer.currentActivity is there, and what it starts is
// recorded in Started), for the update's install step (the activity is its own application context
// and answers getPackageName with the app's identifier, FileProvider.getUriForFile gives the file's
// content uri) and for the Java plug-ins that have a stand-in (UpiPaymentPlugin).
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public delegate void AndroidJavaRunnable();

    public class AndroidJavaObject : IDisposable
    {
        const string Intent = "android.content.Intent";
        /// <summary>The app's identifier on the phone.</summary>
        const string PackageName = "com.example.ludo";
        static readonly AndroidJavaObject activity = new AndroidJavaObject("android.app.Activity");

        /// <summary>The intents the game started, oldest first; the phone's other apps are not here.</summary>
        public static readonly List<AndroidJavaObject> Started = new List<AndroidJavaObject>();

        readonly string className;

        /// <summary>An Intent's action, data, type and extras; a chooser's intent is its EXTRA_INTENT.</summary>
        public readonly Dictionary<string, object> Extras = new Dictionary<string, object>();

        readonly object[] args;

        /// <summary>An Intent made with an action keeps it; a File or Uri keeps its path.</summary>
        public AndroidJavaObject(string className, params object[] args)
        {
            this.className = className;
            this.args = args;
            if (className == Intent && args.Length > 0) Extras["setAction"] = args[0];
        }

        public void Call(string methodName, params object[] args)
        {
            if (this == activity && methodName == "startActivity") Started.Add((AndroidJavaObject)args[0]);
            if (className == UpiPaymentPlugin.ClassName) UpiPaymentPlugin.Call(methodName, args);
        }

        /// <summary>An Intent's setters keep what they are given and return the Intent.</summary>
        public T Call<T>(string methodName, params object[] args)
        {
            if (this == activity && methodName == "getApplicationContext" && this is T context) return context;
            if (this == activity && methodName == "getPackageName" && PackageName is T name) return name;
            if (className != Intent) return default;
            if (methodName == "putExtra") Extras[(string)args[0]] = args[1];
            else if (methodName == "setAction" || methodName == "setType") Extras[methodName] = args[0];
            else if (methodName == "setDataAndType") (Extras["setData"], Extras["setType"]) = (args[0], args[1]);
            return this is T intent ? intent : default;
        }

        public T Get<T>(string fieldName) => default;

        /// <summary>UnityPlayer's currentActivity; an Intent constant's name stands for its value.</summary>
        public T GetStatic<T>(string fieldName)
        {
            if (fieldName == "currentActivity" && activity is T current) return current;
            if (className == Intent && fieldName is T name) return name;
            return default;
        }

        public void CallStatic(string methodName, params object[] args) { }

        public T CallStatic<T>(string methodName, params object[] args)
        {
            if (methodName == "getUriForFile")
                return new AndroidJavaObject("android.net.Uri", "content://" + args[1] + ((AndroidJavaObject)args[2]).args[0]) is T uri ? uri : default;
            if (className != Intent || methodName != "createChooser") return default;
            var chooser = new AndroidJavaObject(Intent);
            chooser.Extras["EXTRA_INTENT"] = args[0];
            chooser.Extras["EXTRA_TITLE"] = args[1];
            return chooser is T result ? result : default;
        }

        /// <summary>Java's toString: a Uri's or File's path; an Intent's action, data, type and extras.</summary>
        public override string ToString() => className == Intent
            ? "Intent { " + string.Join(" ", Extras.Select(e => (e.Key.StartsWith("set") ? e.Key.Substring(3).ToLower() : e.Key) + ": " + e.Value)) + " }"
            : args.Length > 0 ? args[0].ToString() : className;

        public void Dispose() { }
    }

    public class AndroidJavaClass : AndroidJavaObject
    {
        public AndroidJavaClass(string className) : base(className) { }
    }

    public class AndroidJavaProxy
    {
        public AndroidJavaProxy(string javaInterface) { }
        /// <summary>Java calls the interface's method: the C# method of that name.</summary>
        public virtual AndroidJavaObject Invoke(string methodName, object[] args)
        {
            GetType().GetMethod(methodName).Invoke(this, args);
            return null;
        }
    }
}
