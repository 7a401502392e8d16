// Stand-in for Unity's Android bridge (AndroidJavaObject, AndroidJavaClass, AndroidJavaProxy,
// AndroidJavaRunnable). There is no Java VM here: every call does nothing and returns nothing, but
// for the phone's share sheet (an Intent keeps its action, type and extras, Intent.createChooser
// wraps it, UnityPlayer.currentActivity is there, and what it starts is recorded in Started) and
// for the Java plug-ins that have a stand-in (UpiPaymentPlugin).
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public delegate void AndroidJavaRunnable();

    public class AndroidJavaObject : IDisposable
    {
        const string Intent = "android.content.Intent";
        static readonly AndroidJavaObject activity = new AndroidJavaObject("android.app.Activity");

        /// <summary>The intents the game started, oldest first; the phone's other apps are not here.</summary>
        public static readonly List<AndroidJavaObject> Started = new List<AndroidJavaObject>();

        readonly string className;

        /// <summary>An Intent's action, type and extras; a chooser's intent is its EXTRA_INTENT.</summary>
        public readonly Dictionary<string, object> Extras = new Dictionary<string, object>();

        public AndroidJavaObject(string className, params object[] args) { this.className = className; }

        public void Call(string methodName, params object[] args)
        {
            if (this == activity && methodName == "startActivity") Started.Add((AndroidJavaObject)args[0]);
            if (className == UpiPaymentPlugin.ClassName) UpiPaymentPlugin.Call(methodName, args);
        }

        /// <summary>An Intent's setters keep what they are given and return the Intent.</summary>
        public T Call<T>(string methodName, params object[] args)
        {
            if (className != Intent) return default;
            if (methodName == "putExtra") Extras[(string)args[0]] = args[1];
            else if (methodName == "setAction" || methodName == "setType") Extras[methodName] = args[0];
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
            if (className != Intent || methodName != "createChooser") return default;
            var chooser = new AndroidJavaObject(Intent);
            chooser.Extras["EXTRA_INTENT"] = args[0];
            chooser.Extras["EXTRA_TITLE"] = args[1];
            return chooser is T result ? result : default;
        }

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
