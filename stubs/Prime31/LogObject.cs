// Stand-in for Prime31's logObject() extension: logs lists and dictionaries item by item, objects by their members.
using System.Collections;
using System.Reflection;
using System.Text;
using UnityEngine;

namespace Prime31 {
	public static class LogObjectExtension {
		public static void logObject(this object obj) {
			IDictionary dict = obj as IDictionary;
			IEnumerable list = obj as IEnumerable;
			if (dict != null) {
				foreach (DictionaryEntry e in dict) Debug.Log(e.Key + ": " + describe(e.Value));
			} else if (list != null && !(obj is string)) {
				foreach (object item in list) Debug.Log(describe(item));
			} else {
				Debug.Log(describe(obj));
			}
		}

		static string describe(object obj) {
			if (obj == null) return "null";
			System.Type t = obj.GetType();
			if (t.IsPrimitive || t.IsEnum || obj is string) return obj.ToString();
			StringBuilder sb = new StringBuilder();
			foreach (FieldInfo f in t.GetFields(BindingFlags.Public | BindingFlags.Instance))
				sb.Append(f.Name).Append(": ").Append(f.GetValue(obj)).Append(", ");
			foreach (PropertyInfo p in t.GetProperties(BindingFlags.Public | BindingFlags.Instance))
				if (p.CanRead && p.GetIndexParameters().Length == 0)
					sb.Append(p.Name).Append(": ").Append(p.GetValue(obj, null)).Append(", ");
			return sb.Length > 0 ? t.Name + " { " + sb.ToString(0, sb.Length - 2) + " }" : obj.ToString();
		}
	}
}
