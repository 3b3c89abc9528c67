// Stand-in for the SmartFox client's SFSObject/SFSArray data containers and their binary form (the real client is not available here).
using System;
using System.Collections.Generic;
using System.IO;

namespace Sfs2X.Entities.Data
{
	// Type ids as the SmartFox protocol numbers them.
	public enum SFSDataType
	{
		/// <summary>
		/// Only these ten type ids exist in this stub. The real SmartFox enum also numbers byte,
		/// short, the other typed arrays and more. Values of those kinds make Wrap throw an
		/// ArgumentException here.
		/// </summary>
		NULL = 0, BOOL = 1, INT = 4, LONG = 5, FLOAT = 6, DOUBLE = 7, UTF_STRING = 8, INT_ARRAY = 12, SFS_ARRAY = 17, SFS_OBJECT = 18
	}

	public class SFSDataWrapper
	{
		public readonly int Type;
		public readonly object Data;

		public SFSDataWrapper(int type, object data)
		{
			Type = type;
			Data = data;
		}

		internal static SFSDataWrapper Wrap(object value)
		{
			SFSDataType t;
			if (value == null) t = SFSDataType.NULL;
			else if (value is bool) t = SFSDataType.BOOL;
			else if (value is int) t = SFSDataType.INT;
			else if (value is long) t = SFSDataType.LONG;
			else if (value is float) t = SFSDataType.FLOAT;
			else if (value is double) t = SFSDataType.DOUBLE;
			else if (value is string) t = SFSDataType.UTF_STRING;
			else if (value is int[]) t = SFSDataType.INT_ARRAY;
			else if (value is SFSArray) t = SFSDataType.SFS_ARRAY;
			else if (value is SFSObject) t = SFSDataType.SFS_OBJECT;
			else throw new ArgumentException("Unsupported SFS value type: " + value.GetType());
			return new SFSDataWrapper((int)t, value);
		}

		internal void Write(BinaryWriter w)
		{
			w.Write((byte)Type);
			switch ((SFSDataType)Type)
			{
				case SFSDataType.BOOL: w.Write((bool)Data); break;
				case SFSDataType.INT: w.Write((int)Data); break;
				case SFSDataType.LONG: w.Write((long)Data); break;
				case SFSDataType.FLOAT: w.Write((float)Data); break;
				case SFSDataType.DOUBLE: w.Write((double)Data); break;
				case SFSDataType.UTF_STRING: w.Write((string)Data); break;
				case SFSDataType.INT_ARRAY:
					int[] a = (int[])Data;
					w.Write(a.Length);
					foreach (int v in a) w.Write(v);
					break;
				case SFSDataType.SFS_ARRAY: ((SFSArray)Data).Write(w); break;
				case SFSDataType.SFS_OBJECT: ((SFSObject)Data).Write(w); break;
			}
		}

		internal static SFSDataWrapper Read(BinaryReader r)
		{
			SFSDataType t = (SFSDataType)r.ReadByte();
			object v;
			switch (t)
			{
				case SFSDataType.NULL: v = null; break;
				case SFSDataType.BOOL: v = r.ReadBoolean(); break;
				case SFSDataType.INT: v = r.ReadInt32(); break;
				case SFSDataType.LONG: v = r.ReadInt64(); break;
				case SFSDataType.FLOAT: v = r.ReadSingle(); break;
				case SFSDataType.DOUBLE: v = r.ReadDouble(); break;
				case SFSDataType.UTF_STRING: v = r.ReadString(); break;
				case SFSDataType.INT_ARRAY:
					int[] a = new int[r.ReadInt32()];
					for (int i = 0; i < a.Length; i++) a[i] = r.ReadInt32();
					v = a;
					break;
				case SFSDataType.SFS_ARRAY: v = SFSArray.Read(r); break;
				case SFSDataType.SFS_OBJECT: v = SFSObject.Read(r); break;
				default: throw new InvalidDataException("Unknown SFS type id " + (int)t);
			}
			return new SFSDataWrapper((int)t, v);
		}

		// Numbers convert between widths as the getters ask; other types must match.
		internal static T As<T>(object v)
		{
			if (v == null) return default(T);
			if (v is T) return (T)v;
			return (T)Convert.ChangeType(v, typeof(T));
		}
	}

	/// <summary>
	/// The real ISFSObject also has byte, short and typed-array members, such as PutByte or
	/// GetShortArray, which this stub leaves out.
	/// </summary>
	public interface ISFSObject
	{
		bool ContainsKey(string key);
		string[] GetKeys();
		int Size();
		bool IsNull(string key);
		SFSDataWrapper GetData(string key);
		bool RemoveElement(string key);
		void PutNull(string key);
		void PutBool(string key, bool val);
		void PutInt(string key, int val);
		void PutLong(string key, long val);
		void PutFloat(string key, float val);
		void PutDouble(string key, double val);
		void PutUtfString(string key, string val);
		void PutIntArray(string key, int[] val);
		void PutSFSArray(string key, ISFSArray val);
		void PutSFSObject(string key, ISFSObject val);
		bool GetBool(string key);
		int GetInt(string key);
		long GetLong(string key);
		float GetFloat(string key);
		double GetDouble(string key);
		string GetUtfString(string key);
		int[] GetIntArray(string key);
		ISFSArray GetSFSArray(string key);
		ISFSObject GetSFSObject(string key);
		byte[] ToBinary();
	}

	/// <summary>
	/// This stub's array has no AddFloat or GetFloat, both of which the real ISFSArray has. It also
	/// lacks the real array's byte, short and typed-array members.
	/// </summary>
	public interface ISFSArray
	{
		int Size();
		bool IsNull(int index);
		object GetElementAt(int index);
		void AddNull();
		void AddBool(bool val);
		void AddInt(int val);
		void AddLong(long val);
		void AddDouble(double val);
		void AddUtfString(string val);
		void AddIntArray(int[] val);
		void AddSFSArray(ISFSArray val);
		void AddSFSObject(ISFSObject val);
		bool GetBool(int index);
		int GetInt(int index);
		long GetLong(int index);
		double GetDouble(int index);
		string GetUtfString(int index);
		int[] GetIntArray(int index);
		ISFSArray GetSFSArray(int index);
		ISFSObject GetSFSObject(int index);
	}

	public class SFSObject : ISFSObject
	{
		private readonly Dictionary<string, SFSDataWrapper> m_Data = new Dictionary<string, SFSDataWrapper>();

		public static SFSObject NewInstance()
		{
			return new SFSObject();
		}

		public static SFSObject NewFromBinaryData(byte[] data)
		{
			using (BinaryReader r = new BinaryReader(new MemoryStream(data)))
			{
				if ((SFSDataType)r.ReadByte() != SFSDataType.SFS_OBJECT) throw new InvalidDataException("Not an SFSObject");
				return Read(r);
			}
		}

		/// <summary>
		/// The bytes come from .NET's BinaryWriter: little-endian numbers, 32-bit counts and
		/// length-prefixed strings. They do not match the real client's big-endian protocol layout.
		/// </summary>
		public byte[] ToBinary()
		{
			MemoryStream ms = new MemoryStream();
			using (BinaryWriter w = new BinaryWriter(ms))
			{
				SFSDataWrapper.Wrap(this).Write(w);
			}
			return ms.ToArray();
		}

		internal void Write(BinaryWriter w)
		{
			w.Write(m_Data.Count);
			foreach (KeyValuePair<string, SFSDataWrapper> kv in m_Data)
			{
				w.Write(kv.Key);
				kv.Value.Write(w);
			}
		}

		internal static SFSObject Read(BinaryReader r)
		{
			SFSObject o = new SFSObject();
			for (int i = 0, n = r.ReadInt32(); i < n; i++)
			{
				string key = r.ReadString();
				o.m_Data[key] = SFSDataWrapper.Read(r);
			}
			return o;
		}

		private void Put(string key, object val)
		{
			m_Data[key] = SFSDataWrapper.Wrap(val);
		}

		private T Get<T>(string key)
		{
			SFSDataWrapper w;
			return m_Data.TryGetValue(key, out w) ? SFSDataWrapper.As<T>(w.Data) : default(T);
		}

		public bool ContainsKey(string key) { return m_Data.ContainsKey(key); }
		public string[] GetKeys() { return new List<string>(m_Data.Keys).ToArray(); }
		public int Size() { return m_Data.Count; }
		public bool IsNull(string key) { SFSDataWrapper w; return !m_Data.TryGetValue(key, out w) || w.Data == null; }
		public SFSDataWrapper GetData(string key) { SFSDataWrapper w; return m_Data.TryGetValue(key, out w) ? w : null; }
		public bool RemoveElement(string key) { return m_Data.Remove(key); }

		public void PutNull(string key) { Put(key, null); }
		public void PutBool(string key, bool val) { Put(key, val); }
		public void PutInt(string key, int val) { Put(key, val); }
		public void PutLong(string key, long val) { Put(key, val); }
		public void PutFloat(string key, float val) { Put(key, val); }
		public void PutDouble(string key, double val) { Put(key, val); }
		public void PutUtfString(string key, string val) { Put(key, val); }
		public void PutIntArray(string key, int[] val) { Put(key, val); }
		public void PutSFSArray(string key, ISFSArray val) { Put(key, val); }
		public void PutSFSObject(string key, ISFSObject val) { Put(key, val); }

		public bool GetBool(string key) { return Get<bool>(key); }
		public int GetInt(string key) { return Get<int>(key); }
		public long GetLong(string key) { return Get<long>(key); }
		public float GetFloat(string key) { return Get<float>(key); }
		public double GetDouble(string key) { return Get<double>(key); }
		public string GetUtfString(string key) { return Get<string>(key); }
		public int[] GetIntArray(string key) { return Get<int[]>(key); }
		public ISFSArray GetSFSArray(string key) { return Get<SFSArray>(key); }
		public ISFSObject GetSFSObject(string key) { return Get<SFSObject>(key); }
	}

	public class SFSArray : ISFSArray
	{
		private readonly List<SFSDataWrapper> m_Data = new List<SFSDataWrapper>();

		public static SFSArray NewInstance()
		{
			return new SFSArray();
		}

		internal void Write(BinaryWriter w)
		{
			w.Write(m_Data.Count);
			foreach (SFSDataWrapper v in m_Data) v.Write(w);
		}

		internal static SFSArray Read(BinaryReader r)
		{
			SFSArray a = new SFSArray();
			for (int i = 0, n = r.ReadInt32(); i < n; i++) a.m_Data.Add(SFSDataWrapper.Read(r));
			return a;
		}

		private void Add(object val) { m_Data.Add(SFSDataWrapper.Wrap(val)); }
		private T Get<T>(int index) { return SFSDataWrapper.As<T>(m_Data[index].Data); }

		public int Size() { return m_Data.Count; }
		public bool IsNull(int index) { return m_Data[index].Data == null; }
		public object GetElementAt(int index) { return m_Data[index].Data; }

		public void AddNull() { Add(null); }
		public void AddBool(bool val) { Add(val); }
		public void AddInt(int val) { Add(val); }
		public void AddLong(long val) { Add(val); }
		public void AddDouble(double val) { Add(val); }
		public void AddUtfString(string val) { Add(val); }
		public void AddIntArray(int[] val) { Add(val); }
		public void AddSFSArray(ISFSArray val) { Add(val); }
		public void AddSFSObject(ISFSObject val) { Add(val); }

		public bool GetBool(int index) { return Get<bool>(index); }
		public int GetInt(int index) { return Get<int>(index); }
		public long GetLong(int index) { return Get<long>(index); }
		public double GetDouble(int index) { return Get<double>(index); }
		public string GetUtfString(int index) { return Get<string>(index); }
		public int[] GetIntArray(int index) { return Get<int[]>(index); }
		public ISFSArray GetSFSArray(int index) { return Get<SFSArray>(index); }
		public ISFSObject GetSFSObject(int index) { return Get<SFSObject>(index); }
	}
}
