using System;
using System.Collections.Generic;

/// <summary>
/// Carries data too large for one network message (the host's game state sent when recovering from a desync):
/// the sender splits it into chunks, the receiver puts them back together per transmission id.
/// </summary>
public class NetworkTransmitter
{
	public const int chunkSize = 32000;
	public List<int> serverTransmissionIds = new List<int>();
	public Dictionary<int, TransmissionData> clientTransmissionData = new Dictionary<int, TransmissionData>();

	public class TransmissionData
	{
		public int curDataIndex;
		public byte[] data;
	}

	// Returns the whole data once its last chunk has arrived, else null.
	public byte[] ReceiveChunk(int transmissionId, int size, byte[] chunk)
	{
		if (!clientTransmissionData.TryGetValue(transmissionId, out TransmissionData d))
		{
			d = clientTransmissionData[transmissionId] = new TransmissionData { data = new byte[size] };
		}
		Array.Copy(chunk, 0, d.data, d.curDataIndex, Math.Min(chunk.Length, size - d.curDataIndex));
		d.curDataIndex += chunk.Length;
		if (d.curDataIndex < size)
		{
			return null;
		}
		clientTransmissionData.Remove(transmissionId);
		return d.data;
	}
}
