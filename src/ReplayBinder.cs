using System;
using System.Runtime.Serialization;

/// <summary>
/// Lets a replay file name only the classes that a replay holds (its orders and checksums beside the
/// built-in values), so that a file from elsewhere can make no other object.
/// </summary>
public class ReplayBinder : SerializationBinder
{
	public override Type BindToType(string assemblyName, string typeName)
	{
		foreach (Type type in new Type[] { typeof(Replay), typeof(Order), typeof(CheckSum) })
		{
			if (typeName == type.FullName)
			{
				return type;
			}
		}
		throw new SerializationException("Not a replay's type: " + typeName);
	}
}
