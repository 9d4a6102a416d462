/*
 * Makes a deep copy of an object by serializing it into a memory stream with BinaryFormatter and
 * deserializing a new instance.
 */
using System.IO;
using System.Runtime.Serialization.Formatters.Binary;

public class Clonner
{
	public static T DeepClone<T>(T obj)
	{
		using (var ms = new MemoryStream())
		{                   
			var formatter = new BinaryFormatter();
			formatter.Serialize(ms, obj);
			// The stream must be rewound to the start after writing, or Deserialize would read
			// from the end and find no data.
			ms.Position = 0;
			
			return (T)formatter.Deserialize(ms);
		}
	}
}
