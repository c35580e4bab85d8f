using System;
using FullSerializer;

public static class StringSerializationAPI
{
	private static readonly fsSerializer _serializer = new fsSerializer();

	/// <summary>
	/// Enums are written as integers, so reordering enum members changes what older saves load as.
	/// </summary>
	public static string Serialize(Type type, object value)
	{
		// serialize the data
		fsConfig.SerializeEnumsAsInteger = true;
		fsData data;
		// AssertSuccess throws when serialization fails.
		_serializer.TrySerialize(type, value, out data).AssertSuccess();
		return fsJsonPrinter.CompressedJson(data);
	}

	public static object Deserialize(Type type, string serializedState)
	{
		fsConfig.SerializeEnumsAsInteger = true;
		// step 1: parse the JSON data
		fsData data = fsJsonParser.Parse(serializedState);

		// step 2: deserialize the data
		object deserialized = null;
		fsResult res = _serializer.TryDeserialize(data, type, ref deserialized);
		// Data that does not fit the type gives null, not a partly filled object.
		return res.Failed ? null : deserialized;
	}
}
