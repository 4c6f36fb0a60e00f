/*
 * Exception for import failures, carrying a message and optionally the exception that caused it.
 */
using Infrastructure.Exceptions;
using System;

namespace Integration.Concepts.Import
{
	[Serializable]
	public class ImportException : GaltenixBaseException
	{
		public ImportException(string message) : base(message) { }
		public ImportException(string message, Exception innerException) : base(message, innerException) { }
	}
}
