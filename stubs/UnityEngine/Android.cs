// Stand-in for the Unity engine: AndroidJavaClass/AndroidJavaObject, standing for the phone's activity.
// Every call is recorded in AndroidJavaObject.Calls; nothing ever answers on its own.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public sealed class AndroidCall
    {
        public string Target, Method;
        public object[] Args;
    }

    public class AndroidJavaObject : IDisposable
    {
        public static readonly List<AndroidCall> Calls = new List<AndroidCall>();
        internal readonly string target;

        internal AndroidJavaObject(string target) { this.target = target; }

        void Record(string method, object[] args) { lock (Calls) Calls.Add(new AndroidCall { Target = target, Method = method, Args = args ?? new object[0] }); }
        public void Call(string methodName, params object[] args) { Record(methodName, args); }
        /// <summary>
        /// Records the call and gives default(T) in this stub, unlike Unity, which calls the Java
        /// method and returns its result.
        /// </summary>
        public T Call<T>(string methodName, params object[] args) { Record(methodName, args); return default(T); }
        public T GetStatic<T>(string fieldName)
        {
            return typeof(T) == typeof(AndroidJavaObject) ? (T)(object)new AndroidJavaObject(target + "." + fieldName) : default(T);
        }
        public void Dispose() { }
    }

    public class AndroidJavaClass : AndroidJavaObject
    {
        public AndroidJavaClass(string className) : base(className) { }
    }
}
