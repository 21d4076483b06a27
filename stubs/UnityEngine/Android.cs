// Stand-in for Unity: the Java bridge (there is no Java here: calls are logged and answer default values).
using System;
using System.Linq;

namespace UnityEngine
{
	public class AndroidJavaObject : IDisposable
	{
		protected readonly string className;
		public AndroidJavaObject(string className, params object[] args) { this.className = className; }

		// A returned object is named after the call that returned it.
		static T Answer<T>(string call) { return typeof(T) == typeof(AndroidJavaObject) ? (T)(object)new AndroidJavaObject(call) : default(T); }
		string Log(string method, object[] args) {
			string call = className + "." + method + "(" + string.Join(", ", (args ?? new object[0]).Select(a => a ?? "null")) + ")";
			Debug.Log("Java " + call);
			return call;
		}

		public void Call(string methodName, params object[] args) { Log(methodName, args); }
		public T Call<T>(string methodName, params object[] args) { return Answer<T>(Log(methodName, args)); }
		public void CallStatic(string methodName, params object[] args) { Log(methodName, args); }
		public T CallStatic<T>(string methodName, params object[] args) { return Answer<T>(Log(methodName, args)); }
		public T Get<T>(string fieldName) { return Answer<T>(className + "." + fieldName); }
		public T GetStatic<T>(string fieldName) { return Answer<T>(className + "." + fieldName); }
		public void Dispose() { }
	}

	public class AndroidJavaClass : AndroidJavaObject
	{
		public AndroidJavaClass(string className) : base(className) { }
	}
}
