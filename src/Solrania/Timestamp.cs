using System;

namespace Solrania
{
	/// <summary>
	/// A point in time as the backend counts it: milliseconds since 1970-01-01 UTC. In JSON it is
	/// that number.
	/// </summary>
	public struct Timestamp
	{
		public long value;

		public Timestamp(long _value) { value = _value; }

		public static Timestamp Now { get { return new Timestamp(DateTimeOffset.UtcNow.ToUnixTimeMilliseconds()); } }
	}
}
