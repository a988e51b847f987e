using System;
using System.Collections;
using System.IO;

// Saves DataStorage's tables. File layout (BinaryWriter, little-endian): the magic string
// "HTSAVE" and a format version byte, then one value. Each value is a tag byte followed by its
// data: 0 null; 1 string (length-prefixed UTF-8); 2 int (4 bytes); 3 float (4 bytes);
// 4 bool (1 byte); 5 Hashtable (int count, then count key values and values, nested freely).
public static class BinarySerializer {
	const string MAGIC = "HTSAVE";
	const byte VERSION = 1;
	const byte NULL = 0, STRING = 1, INT = 2, FLOAT = 3, BOOL = 4, TABLE = 5;

	public static void Serialize(object graph, string path) {
		// Built in memory first, so a value that cannot be saved leaves the old file untouched.
		MemoryStream stream = new MemoryStream();
		BinaryWriter writer = new BinaryWriter(stream);
		writer.Write(MAGIC);
		writer.Write(VERSION);
		Write(writer, graph);
		writer.Flush();
		File.WriteAllBytes(path, stream.ToArray());
	}

	// Null when there is no file; an exception when the file is not a whole save of this format.
	public static object Deserialize(string path) {
		if (!File.Exists(path)) return null;
		using (BinaryReader reader = new BinaryReader(File.OpenRead(path))) {
			if (reader.BaseStream.Length < MAGIC.Length + 2 || reader.ReadString() != MAGIC || reader.ReadByte() != VERSION)
				throw new InvalidDataException("Not a save file: " + path);
			object graph = Read(reader);
			if (reader.BaseStream.Position != reader.BaseStream.Length)
				throw new InvalidDataException("Trailing data in save file: " + path);
			return graph;
		}
	}

	static void Write(BinaryWriter writer, object value) {
		if (value == null) {
			writer.Write(NULL);
		} else if (value is string) {
			writer.Write(STRING);
			writer.Write((string)value);
		} else if (value is int) {
			writer.Write(INT);
			writer.Write((int)value);
		} else if (value is float) {
			writer.Write(FLOAT);
			writer.Write((float)value);
		} else if (value is bool) {
			writer.Write(BOOL);
			writer.Write((bool)value);
		} else if (value is Hashtable) {
			Hashtable table = (Hashtable)value;
			writer.Write(TABLE);
			writer.Write(table.Count);
			foreach (DictionaryEntry entry in table) {
				Write(writer, entry.Key);
				Write(writer, entry.Value);
			}
		} else {
			throw new NotSupportedException("Cannot save a " + value.GetType());
		}
	}

	static object Read(BinaryReader reader) {
		byte tag = reader.ReadByte();
		switch (tag) {
			case NULL: return null;
			case STRING: return reader.ReadString();
			case INT: return reader.ReadInt32();
			case FLOAT: return reader.ReadSingle();
			case BOOL: return reader.ReadBoolean();
			case TABLE:
				int count = reader.ReadInt32();
				if (count < 0) throw new InvalidDataException("Negative table size");
				Hashtable table = new Hashtable();
				for (int i = 0; i < count; i++) {
					object key = Read(reader);
					if (key == null) throw new InvalidDataException("Null table key");
					table[key] = Read(reader);
				}
				return table;
		}
		throw new InvalidDataException("Unknown value tag " + tag);
	}
}
