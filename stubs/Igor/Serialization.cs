// Stand-in for the Igor protocol runtime: the binary encoding (Read, Write, BitField, IReadable, IWritable).
using System;
using System.Collections.Generic;
using System.IO;

namespace Igor
{
	public interface IReadable
	{
		void Read(BinaryReader r);
	}

	public interface IWritable
	{
		void Write(BinaryWriter w);
	}

	// Little-endian numbers, strings as BinaryWriter writes them, List and Dict as an Int32 count then
	// the items, Optional and OptionalValue as a bool then the value.
	public static class Read
	{
		public static byte Byte(BinaryReader r) { return r.ReadByte(); }
		public static bool Bool(BinaryReader r) { return r.ReadBoolean(); }
		public static uint UInt(BinaryReader r) { return r.ReadUInt32(); }
		public static long Long(BinaryReader r) { return r.ReadInt64(); }
		public static string String(BinaryReader r) { return r.ReadString(); }

		public static T Readable<T>(BinaryReader r) where T : IReadable, new()
		{
			T value = new T();
			value.Read(r);
			return value;
		}

		public static Func<BinaryReader, T> Optional<T>(Func<BinaryReader, T> item) where T : class
		{
			return r => r.ReadBoolean() ? item(r) : null;
		}

		public static Func<BinaryReader, T?> OptionalValue<T>(Func<BinaryReader, T> item) where T : struct
		{
			return r => r.ReadBoolean() ? item(r) : (T?)null;
		}

		public static Func<BinaryReader, List<T>> List<T>(Func<BinaryReader, T> item)
		{
			return r => {
				int count = r.ReadInt32();
				List<T> list = new List<T>(count);
				for (int i = 0; i < count; i++)
					list.Add(item(r));
				return list;
			};
		}

		public static Func<BinaryReader, Dictionary<K, V>> Dict<K, V>(Func<BinaryReader, K> key, Func<BinaryReader, V> value)
		{
			return r => {
				int count = r.ReadInt32();
				Dictionary<K, V> dict = new Dictionary<K, V>(count);
				for (int i = 0; i < count; i++) {
					K k = key(r);
					dict[k] = value(r);
				}
				return dict;
			};
		}
	}

	public static class Write
	{
		// Delegate fields, so that Write.Optional(Write.String) infers its item type.
		public static readonly Action<BinaryWriter, byte> Byte = (w, v) => w.Write(v);
		public static readonly Action<BinaryWriter, bool> Bool = (w, v) => w.Write(v);
		public static readonly Action<BinaryWriter, uint> UInt = (w, v) => w.Write(v);
		public static readonly Action<BinaryWriter, string> String = (w, v) => w.Write(v);

		public static void Writable(BinaryWriter w, IWritable value) { value.Write(w); }

		public static Action<BinaryWriter, T> Optional<T>(Action<BinaryWriter, T> item) where T : class
		{
			return (w, v) => {
				w.Write(v != null);
				if (v != null)
					item(w, v);
			};
		}

		public static Action<BinaryWriter, List<T>> List<T>(Action<BinaryWriter, T> item)
		{
			return (w, list) => {
				w.Write(list.Count);
				foreach (T v in list)
					item(w, v);
			};
		}

		public static Action<BinaryWriter, Dictionary<K, V>> Dict<K, V>(Action<BinaryWriter, K> key, Action<BinaryWriter, V> value)
		{
			return (w, dict) => {
				w.Write(dict.Count);
				foreach (KeyValuePair<K, V> pair in dict) {
					key(w, pair.Key);
					value(w, pair.Value);
				}
			};
		}
	}

	// Presence flags: n bits in ceil(n/8) bytes, bit i in byte i/8 at mask 1 << (i % 8).
	public class BitField
	{
		readonly bool[] bits;

		public BitField(int count) { bits = new bool[count]; }
		public BitField(bool[] bits) { this.bits = (bool[])bits.Clone(); }

		public bool this[int index] { get { return bits[index]; } }

		public void Write(BinaryWriter w)
		{
			byte[] bytes = new byte[(bits.Length + 7) / 8];
			for (int i = 0; i < bits.Length; i++)
				if (bits[i])
					bytes[i / 8] |= (byte)(1 << (i % 8));
			w.Write(bytes);
		}

		public void Read(BinaryReader r)
		{
			byte[] bytes = r.ReadBytes((bits.Length + 7) / 8);
			for (int i = 0; i < bits.Length; i++)
				bits[i] = (bytes[i / 8] & (1 << (i % 8))) != 0;
		}
	}
}
