// Stand-in for the SmartFoxServer 2X client API (Sfs2X): SFSObject / SFSArray and their typed JSON wire form.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Text.Json.Nodes;
using Sfs2X.Entities.Data;

namespace Sfs2X.Entities.Data
{
	public interface ISFSObject
	{
		bool ContainsKey(string key);
		bool IsNull(string key);
		string[] GetKeys();
		int Size();
		void RemoveElement(string key);
		void PutNull(string key);
		void PutBool(string key, bool val);
		void PutInt(string key, int val);
		void PutLong(string key, long val);
		void PutDouble(string key, double val);
		void PutUtfString(string key, string val);
		void PutSFSObject(string key, ISFSObject val);
		void PutSFSArray(string key, ISFSArray val);
		bool GetBool(string key);
		int GetInt(string key);
		long GetLong(string key);
		double GetDouble(string key);
		string GetUtfString(string key);
		ISFSObject GetSFSObject(string key);
		ISFSArray GetSFSArray(string key);
	}

	public interface ISFSArray
	{
		int Size();
		bool IsNull(int index);
		void AddNull();
		void AddBool(bool val);
		void AddInt(int val);
		void AddLong(long val);
		void AddDouble(double val);
		void AddUtfString(string val);
		void AddSFSObject(ISFSObject val);
		void AddSFSArray(ISFSArray val);
		bool GetBool(int index);
		int GetInt(int index);
		long GetLong(int index);
		double GetDouble(int index);
		string GetUtfString(int index);
		ISFSObject GetSFSObject(int index);
		ISFSArray GetSFSArray(int index);
	}

	public class SFSObject : ISFSObject
	{
		internal readonly Dictionary<string, object> Data = new Dictionary<string, object>();
		public static SFSObject NewInstance() { return new SFSObject(); }
		object V(string k) { object v; return Data.TryGetValue(k, out v) ? v : null; }
		public bool ContainsKey(string key) { return Data.ContainsKey(key); }
		public bool IsNull(string key) { return V(key) == null; }
		public string[] GetKeys() { return Data.Keys.ToArray(); }
		public int Size() { return Data.Count; }
		public void RemoveElement(string key) { Data.Remove(key); }
		public void PutNull(string key) { Data[key] = null; }
		public void PutBool(string key, bool val) { Data[key] = val; }
		public void PutInt(string key, int val) { Data[key] = val; }
		public void PutLong(string key, long val) { Data[key] = val; }
		public void PutDouble(string key, double val) { Data[key] = val; }
		public void PutUtfString(string key, string val) { Data[key] = val; }
		public void PutSFSObject(string key, ISFSObject val) { Data[key] = val; }
		public void PutSFSArray(string key, ISFSArray val) { Data[key] = val; }
		public bool GetBool(string key) { return Convert.ToBoolean(V(key), CultureInfo.InvariantCulture); }
		public int GetInt(string key) { return Convert.ToInt32(V(key), CultureInfo.InvariantCulture); }
		public long GetLong(string key) { return Convert.ToInt64(V(key), CultureInfo.InvariantCulture); }
		public double GetDouble(string key) { return Convert.ToDouble(V(key), CultureInfo.InvariantCulture); }
		public string GetUtfString(string key) { return V(key) == null ? null : Convert.ToString(V(key), CultureInfo.InvariantCulture); }
		public ISFSObject GetSFSObject(string key) { return V(key) as ISFSObject; }
		public ISFSArray GetSFSArray(string key) { return V(key) as ISFSArray; }
		public override string ToString() { return Sfs2X.Util.Wire.Encode(this).ToJsonString(); }
	}

	public class SFSArray : ISFSArray
	{
		internal readonly List<object> Data = new List<object>();
		public static SFSArray NewInstance() { return new SFSArray(); }
		public int Size() { return Data.Count; }
		public bool IsNull(int index) { return Data[index] == null; }
		public void AddNull() { Data.Add(null); }
		public void AddBool(bool val) { Data.Add(val); }
		public void AddInt(int val) { Data.Add(val); }
		public void AddLong(long val) { Data.Add(val); }
		public void AddDouble(double val) { Data.Add(val); }
		public void AddUtfString(string val) { Data.Add(val); }
		public void AddSFSObject(ISFSObject val) { Data.Add(val); }
		public void AddSFSArray(ISFSArray val) { Data.Add(val); }
		public bool GetBool(int index) { return Convert.ToBoolean(Data[index], CultureInfo.InvariantCulture); }
		public int GetInt(int index) { return Convert.ToInt32(Data[index], CultureInfo.InvariantCulture); }
		public long GetLong(int index) { return Convert.ToInt64(Data[index], CultureInfo.InvariantCulture); }
		public double GetDouble(int index) { return Convert.ToDouble(Data[index], CultureInfo.InvariantCulture); }
		public string GetUtfString(int index) { return Data[index] == null ? null : Convert.ToString(Data[index], CultureInfo.InvariantCulture); }
		public ISFSObject GetSFSObject(int index) { return Data[index] as ISFSObject; }
		public ISFSArray GetSFSArray(int index) { return Data[index] as ISFSArray; }
		public override string ToString() { return Sfs2X.Util.Wire.Encode(this).ToJsonString(); }
	}
}

namespace Sfs2X.Util
{
	// Typed JSON: every value is [tag, value]; tags b, i, l, d, s, o (object of key -> typed), a (array of typed), n (null).
	internal static class Wire
	{
		/// <summary>
		/// Only this stub uses this typed JSON form; the SmartFoxServer 2X client keeps byte,
		/// short, int, float and double as separate types. Here short and byte share tag i, and
		/// float and decimal share tag d, so after Decode a (short)3 comes back as int 3 and 1.5f
		/// comes back as double 1.5.
		/// </summary>
		public static JsonNode Encode(object v)
		{
			if (v == null) return new JsonArray("n", null);
			if (v is bool) return new JsonArray("b", (bool)v);
			if (v is int || v is short || v is byte) return new JsonArray("i", Convert.ToInt32(v));
			if (v is long) return new JsonArray("l", (long)v);
			if (v is double || v is float || v is decimal) return new JsonArray("d", Convert.ToDouble(v));
			if (v is string) return new JsonArray("s", (string)v);
			SFSObject o = v as SFSObject;
			if (o != null) { JsonObject j = new JsonObject(); foreach (var kv in o.Data) j[kv.Key] = Encode(kv.Value); return new JsonArray("o", j); }
			SFSArray a = v as SFSArray;
			if (a != null) { JsonArray j = new JsonArray(); foreach (object x in a.Data) j.Add(Encode(x)); return new JsonArray("a", j); }
			return new JsonArray("s", v.ToString());
		}

		public static object Decode(JsonNode n)
		{
			if (n == null) return null;
			JsonNode v = n[1];
			switch ((string)n[0])
			{
				case "b": return (bool)v;
				case "i": return (int)v;
				case "l": return (long)v;
				case "d": return (double)v;
				case "s": return (string)v;
				case "o": SFSObject o = new SFSObject(); foreach (var kv in v.AsObject()) o.Data[kv.Key] = Decode(kv.Value); return o;
				case "a": SFSArray a = new SFSArray(); foreach (JsonNode x in v.AsArray()) a.Data.Add(Decode(x)); return a;
				default: return null;
			}
		}
	}
}
