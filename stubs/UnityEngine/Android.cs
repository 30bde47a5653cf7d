// Stand-in for the Unity engine (UnityEngine): AndroidJavaClass/AndroidJavaObject answering the Java classes the game names.
using System;
using System.Collections.Generic;
using System.Globalization;

namespace UnityEngine
{
	/// <summary>
	/// A Java object proxy. Known classes: java.util.Locale (this machine's language), android.LogMsg.TestLog (the APK
	/// signature check always refuses), the Amazon shopping plugins (record calls, never answer a purchase). Any other class
	/// throws, as Unity does off-device.
	/// </summary>
	public class AndroidJavaObject : IDisposable
	{
		/// <summary>Every call made on Amazon plugin objects: "Class.method(args)".</summary>
		public static readonly List<string> Calls = new List<string>();
		internal readonly string className;
		internal readonly string kind;

		public AndroidJavaObject(string className, params object[] args) : this(className, true) { }
		internal AndroidJavaObject(string className, bool check)
		{
			this.className = className;
			kind = Kind(className);
			if (kind == null) throw new Exception("java.lang.ClassNotFoundException: " + className + " (no Java class on this machine)");
		}
		static string Kind(string c)
		{
			switch (c)
			{
				case "java.util.Locale": return "locale";
				case "android.LogMsg.TestLog": return "testlog";
				case "com.amazon.device.iap.physical.unity.AmazonShoppingPlugin":
				case "com.amazon.device.iap.physical.unity.AmazonIASUnity": return "amazon";
				default: return null;
			}
		}

		public void Call(string methodName, params object[] args) { Answer(methodName, args, false); }
		public T Call<T>(string methodName, params object[] args) { return As<T>(Answer(methodName, args, false)); }
		public void CallStatic(string methodName, params object[] args) { Answer(methodName, args, true); }
		public T CallStatic<T>(string methodName, params object[] args) { return As<T>(Answer(methodName, args, true)); }
		static T As<T>(object o) { return o == null ? default(T) : (T)o; }
		public T Get<T>(string fieldName) { return default(T); }
		public T GetStatic<T>(string fieldName) { return default(T); }
		public void Set<T>(string fieldName, T value) { }
		public void SetStatic<T>(string fieldName, T value) { }
		public void Dispose() { }

		object Answer(string method, object[] args, bool isStatic)
		{
			if (kind == "locale")
			{
				if (method == "getDefault") return new AndroidJavaObject(className, true);
				if (method == "getLanguage")
				{
					string l = CultureInfo.CurrentCulture.TwoLetterISOLanguageName;
					return string.IsNullOrEmpty(l) || l == "iv" ? "en" : l;
				}
				if (method == "toString") return CultureInfo.CurrentCulture.Name.Replace('-', '_');
			}
			else if (kind == "testlog")
			{
				if (method == "Init") return null;
				// No APK can be verified on this machine: the signature check always refuses.
				if (method == "verifyAPKSignature") return false;
			}
			else if (kind == "amazon")
			{
				string call = className.Substring(className.LastIndexOf('.') + 1) + "." + method + "(" + string.Join(", ", Array.ConvertAll(args ?? new object[0], a => Convert.ToString(a, CultureInfo.InvariantCulture))) + ")";
				Calls.Add(call);
				Debug.Log("AndroidJavaObject: " + call);
				if (method == "getInstance") return new AndroidJavaObject(className, true);
				return null;
			}
			throw new Exception("java.lang.NoSuchMethodError: " + className + "." + method);
		}
	}

	public class AndroidJavaClass : AndroidJavaObject
	{
		public AndroidJavaClass(string className) : base(className, true) { }
	}
}
