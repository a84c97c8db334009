// Stand-in for UnityEngine.Networking.NetworkWriter/NetworkReader: a byte stream. Packed integers are 7-bit varints
// (a uint takes 1 to 5 bytes, a ulong 1 to 10), ushort and float are little-endian, strings and byte arrays carry their length first.
using System.IO;

namespace UnityEngine.Networking
{
	public class NetworkWriter
	{
		readonly MemoryStream s = new MemoryStream();
		readonly BinaryWriter w;
		public NetworkWriter() { w = new BinaryWriter(s); }
		public byte[] ToArray() => s.ToArray();
		public void Write(ushort value) => w.Write(value);
		public void Write(float value) => w.Write(value);
		/// <summary>
		/// Writes BinaryWriter's 7-bit length prefix, not UNet's ushort length.
		/// </summary>
		public void Write(string value) => w.Write(value ?? "");
		/// <summary>
		/// This is a 7-bit varint, unlike UNet's packed format (one byte up to 240), so the bytes
		/// differ from Unity's.
		/// </summary>
		public void WritePackedUInt32(uint value) => w.Write7BitEncodedInt((int)value);
		public void WritePackedUInt64(ulong value) => w.Write7BitEncodedInt64((long)value);
		public void Write(NetworkInstanceId value) => WritePackedUInt32(value.Value);
		public void WriteBytesFull(byte[] buffer)
		{
			if (buffer != null && buffer.Length > ushort.MaxValue) throw new IOException("NetworkWriter WriteBytesFull: " + buffer.Length + " bytes is too long");
			w.Write((ushort)(buffer?.Length ?? 0));
			if (buffer != null) w.Write(buffer);
		}
	}

	public class NetworkReader
	{
		readonly BinaryReader r;
		public NetworkReader(byte[] buffer) { r = new BinaryReader(new MemoryStream(buffer, false)); }
		public ushort ReadUInt16() => r.ReadUInt16();
		public float ReadSingle() => r.ReadSingle();
		public string ReadString() => r.ReadString();
		public uint ReadPackedUInt32() => (uint)r.Read7BitEncodedInt();
		public ulong ReadPackedUInt64() => (ulong)r.Read7BitEncodedInt64();
		public NetworkInstanceId ReadNetworkId() => new NetworkInstanceId(ReadPackedUInt32());
		public byte[] ReadBytesAndSize()
		{
			int n = r.ReadUInt16();
			byte[] b = r.ReadBytes(n);
			if (b.Length < n) throw new EndOfStreamException();
			return b;
		}
	}
}
