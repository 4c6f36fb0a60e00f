/*
 * A serializable exception built from a message, with the protected constructor that restores it
 * during deserialization.
 */
using System;
using System.Runtime.Serialization;
using Frontend.Infrastructure;
namespace Torvoza.Galtenix.Library
{
	[Serializable]
	public class SQLDisconnectException : GaltenixException
	{
		public SQLDisconnectException(string message) : base(message) { }

		protected SQLDisconnectException(SerializationInfo info, StreamingContext context) : base(info, context) { }
	}
}
