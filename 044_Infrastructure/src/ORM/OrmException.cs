/*
 * Exception type for ORM failures, such as a missing relation for a property, with the standard
 * constructor set including the serialization one.
 */
using System;
using System.ComponentModel;
using System.Runtime.Serialization;
using Infrastructure.Exceptions;

namespace Infrastructure.ORM
{
	[Serializable]
	public class OrmException : GaltenixBaseException
	{
		[Obsolete("Default constructor required by framework; do not use")]
		[EditorBrowsable(EditorBrowsableState.Never)]
		public OrmException() : this("Unspecified ORM exception")
		{ }

		public OrmException(string message) : base(message)
		{ }

		public OrmException(string message, Exception innerException) : base(message, innerException)
		{ }

		/// <summary>
		/// Needed so that the [Serializable] type can be rebuilt during runtime deserialization.
		/// </summary>
		protected OrmException(SerializationInfo info, StreamingContext context) : base(info, context)
		{ }
	}
}
