// Stand-in for the Unity engine (no rendering/sound/physics): JsonUtility over public and [SerializeField] fields (numbers given as strings accepted).
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.Reflection;
using System.Text.Json;

namespace UnityEngine
{
	/// <summary>
	/// Only reading is imitated: Unity's JsonUtility also offers ToJson, which this stub lacks.
	/// </summary>
	public static class JsonUtility
	{
		static readonly JsonDocumentOptions s_Options = new JsonDocumentOptions { AllowTrailingCommas = true, CommentHandling = JsonCommentHandling.Skip };

		public static T FromJson<T>(string json) => (T)FromJson(json, typeof(T));

		static object FromJson(string json, Type type)
		{
			if (string.IsNullOrEmpty(json)) return null;
			// Unity's FromJson rejects types derived from MonoBehaviour or ScriptableObject; this
			// stub instantiates any type, private constructors included.
			object obj = Activator.CreateInstance(type, true);
			FromJsonOverwrite(json, obj);
			return obj;
		}

		public static void FromJsonOverwrite(string json, object objectToOverwrite)
		{
			if (string.IsNullOrEmpty(json)) return;
			JsonDocument doc;
			try { doc = JsonDocument.Parse(json, s_Options); }
			catch (JsonException e) { throw new ArgumentException("JSON parse error: " + e.Message, e); }
			using (doc)
			{
				if (doc.RootElement.ValueKind != JsonValueKind.Object) throw new ArgumentException("JSON must represent an object type.");
				Populate(objectToOverwrite, doc.RootElement);
			}
		}

		// Serialized fields: public or [SerializeField], not static, readonly or [NonSerialized]; base classes first; engine base classes left out.
		static IEnumerable<FieldInfo> Fields(Type type)
		{
			var chain = new List<Type>();
			for (Type c = type; c != null && c != typeof(object) && c != typeof(ValueType) && !(c.IsClass && IsEngine(c)); c = c.BaseType)
				chain.Insert(0, c);
			foreach (Type c in chain)
				foreach (FieldInfo f in c.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
					if (!f.IsInitOnly && !f.IsNotSerialized && (f.IsPublic || f.IsDefined(typeof(SerializeField), false)) && Supported(f.FieldType))
						yield return f;
		}

		static bool IsEngine(Type t) => t.Namespace != null && (t.Namespace == "UnityEngine" || t.Namespace.StartsWith("UnityEngine."));

		static Type ElementType(Type t) =>
			t.IsArray ? (t.GetArrayRank() == 1 ? t.GetElementType() : null) :
			t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>) ? t.GetGenericArguments()[0] : null;

		static bool Supported(Type t)
		{
			if (t.IsPrimitive || t.IsEnum || t == typeof(string)) return t != typeof(IntPtr) && t != typeof(UIntPtr);
			if (t.IsArray || ElementType(t) != null)
			{
				Type e = ElementType(t);
				return e != null && ElementType(e) == null && Supported(e);
			}
			if (t.Namespace == "System" || (t.Namespace ?? "").StartsWith("System.") || typeof(Object).IsAssignableFrom(t) || typeof(Delegate).IsAssignableFrom(t) || t.IsAbstract || t.IsInterface || t.IsPointer) return false;
			return t.IsSerializable || (t.IsValueType && IsEngine(t));
		}

		static void Populate(object target, JsonElement obj)
		{
			foreach (FieldInfo f in Fields(target.GetType()))
				if (obj.TryGetProperty(f.Name, out JsonElement v))
					f.SetValue(target, Read(f.FieldType, v, f.GetValue(target)));
		}

		static object Read(Type t, JsonElement e, object existing)
		{
			if (t == typeof(string))
				return e.ValueKind == JsonValueKind.String ? e.GetString() :
					e.ValueKind == JsonValueKind.Null ? "" :
					e.ValueKind == JsonValueKind.Object || e.ValueKind == JsonValueKind.Array ? existing : e.GetRawText();
			if (t == typeof(bool))
				return e.ValueKind == JsonValueKind.True ||
					(e.ValueKind == JsonValueKind.Number && e.GetDouble() != 0) ||
					(e.ValueKind == JsonValueKind.String && (e.GetString().Trim() == "1" || e.GetString().Trim().Equals("true", StringComparison.OrdinalIgnoreCase)));
			if (t.IsEnum)
			{
				string s = Scalar(e);
				if (s == null) return existing;
				if (long.TryParse(s, NumberStyles.Integer, CultureInfo.InvariantCulture, out long n)) return Enum.ToObject(t, n);
				return Enum.TryParse(t, s, true, out object named) ? named : existing;
			}
			if (t.IsPrimitive)
			{
				string s = Scalar(e);
				if (s == null) return existing;
				if (t == typeof(float) || t == typeof(double))
				{
					double.TryParse(s, NumberStyles.Float, CultureInfo.InvariantCulture, out double d);
					return Convert.ChangeType(d, t, CultureInfo.InvariantCulture);
				}
				if (!long.TryParse(s, NumberStyles.Integer, CultureInfo.InvariantCulture, out long l) &&
					double.TryParse(s, NumberStyles.Float, CultureInfo.InvariantCulture, out double dl))
					l = (long)dl;
				return t == typeof(char) ? (char)l : Convert.ChangeType(l, t, CultureInfo.InvariantCulture);
			}
			Type et = ElementType(t);
			if (et != null)
			{
				if (e.ValueKind != JsonValueKind.Array) return existing;
				var items = new List<object>();
				foreach (JsonElement item in e.EnumerateArray())
					items.Add(Read(et, item, et.IsValueType ? Activator.CreateInstance(et) : et == typeof(string) ? "" : null));
				if (t.IsArray)
				{
					Array a = Array.CreateInstance(et, items.Count);
					for (int i = 0; i < items.Count; i++) a.SetValue(items[i], i);
					return a;
				}
				var list = (IList)Activator.CreateInstance(t);
				foreach (object item in items) list.Add(item);
				return list;
			}
			if (e.ValueKind != JsonValueKind.Object) return existing;
			object inst = existing ?? Activator.CreateInstance(t, true);
			Populate(inst, e);
			return inst;
		}

		// A number, or a string holding one (empty strings read as 0); null for anything else.
		static string Scalar(JsonElement e)
		{
			if (e.ValueKind == JsonValueKind.Number) return e.GetRawText();
			if (e.ValueKind == JsonValueKind.String) { string s = e.GetString().Trim(); return s.Length == 0 ? "0" : s; }
			if (e.ValueKind == JsonValueKind.True) return "1";
			if (e.ValueKind == JsonValueKind.False) return "0";
			return null;
		}
	}
}
