/*
 * Declares marker attributes for fields and properties. It also declares a class attribute,
 * allowed several times and inherited, that records the type a serializer class handles.
 */
using System;

namespace Serialization
{
	[AttributeUsage(System.AttributeTargets.Property | AttributeTargets.Field)]
	public class DoNotSerialize : Attribute
	{}

	[AttributeUsage(System.AttributeTargets.Property | AttributeTargets.Field)]
	public class DoNotChecksum : Attribute
	{}

	[AttributeUsage(System.AttributeTargets.Property | AttributeTargets.Field)]
	public class SerializerId : Attribute
	{}

	[AttributeUsage(System.AttributeTargets.Class, AllowMultiple = true, Inherited=true)]
	public class SerializerAttribute : Attribute
	{
		/// <summary>
		/// Internal, so only code in this assembly can read it.
		/// </summary>
		internal Type SerializesType;
		public SerializerAttribute(Type serializesType)
		{
			this.SerializesType = serializesType;
		}
	}
}
