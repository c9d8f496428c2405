/*
 * Packs values into a byte buffer for real-time messages and unpacks them. Each Serialize call
 * appends through a BinaryWriter on a MemoryStream, and ByteArray copies out what was written.
 * setByteArray swaps in received bytes for the Deserialize calls, which must follow the writer's
 * order and types; clear starts a new empty buffer.
 */
using System.IO;
using UnityEngine;

/// <summary>
/// The real-time message buffer of MultiPlayerHelper: values are written in order and read back in
/// the same order from the received bytes.
/// </summary>
public class SerializerHelper
{
	private MemoryStream stream = new MemoryStream();
	private BinaryWriter writer;
	private BinaryReader reader;

	public SerializerHelper()
	{
		clear();
	}

	public byte[] ByteArray
	{
		get { return stream.ToArray(); }
	}

	public void clear()
	{
		stream = new MemoryStream();
		writer = new BinaryWriter(stream);
	}

	public void setByteArray(byte[] data)
	{
		stream = new MemoryStream(data);
		reader = new BinaryReader(stream);
	}

	public void Serialize(int value) { writer.Write(value); }
	public void Serialize(float value) { writer.Write(value); }
	public void Serialize(double value) { writer.Write(value); }
	public void Serialize(bool value) { writer.Write(value); }

	/// <summary>
	/// An int or float takes 4 bytes, a double 8 and a bool 1, so a Vector3 takes 12 bytes and a
	/// Quaternion 16, in x, y, z, w order.
	/// </summary>
	public void Serialize(Vector3 value)
	{
		writer.Write(value.x);
		writer.Write(value.y);
		writer.Write(value.z);
	}

	public void Serialize(Quaternion value)
	{
		writer.Write(value.x);
		writer.Write(value.y);
		writer.Write(value.z);
		writer.Write(value.w);
	}

	public int DeserializeInt() { return reader.ReadInt32(); }
	public float DeserializeFloat() { return reader.ReadSingle(); }
	public double DeserializeDouble() { return reader.ReadDouble(); }
	public bool DeserializeBool() { return reader.ReadBoolean(); }

	public Vector3 DeserializeVector3()
	{
		return new Vector3(reader.ReadSingle(), reader.ReadSingle(), reader.ReadSingle());
	}

	public Quaternion DeserializeQuaternion()
	{
		return new Quaternion(reader.ReadSingle(), reader.ReadSingle(), reader.ReadSingle(), reader.ReadSingle());
	}
}
