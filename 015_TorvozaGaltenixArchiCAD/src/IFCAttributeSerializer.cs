/*
 * Encodes an IFC attribute reference (name and IFC type) as "IFC_Attb|>name|>type" and builds a
 * readable "[Attribute] name (type)" label for it. It also parses the encoded form back into a
 * private IAmIFCAttributeHeader struct. IsIFCAttributeDefinition checks only the prefix, so a
 * string that passes it can still make Parse throw.
 */
using System;
using System.Linq;

namespace Torvoza.Galtenix.ArchiCAD
{
	public class IFCAttributeSerializer : ICanSerializeIFCAttributeDefinition, ICanParseIFCAttributeDefinition
	{
		private const string prefix = @"IFC_Attb";
		private const string delimiter = "|>";

		public string Serialize(string attbName, string ifcType)
		{
			if (string.IsNullOrWhiteSpace(attbName))
			{
				throw new ArgumentException($"The \"{nameof(attbName)}\" argument should be defined.", nameof(attbName));
			}
			if (string.IsNullOrWhiteSpace(ifcType))
			{
				throw new ArgumentException($"The \"{nameof(ifcType)}\" argument should be defined.", nameof(ifcType));
			}
			return new[] {prefix, attbName, ifcType}.Aggregate((res, next) => res + delimiter + next);
		}

		public string FormatDescription(string attbName, string ifcType)
		{
			if (string.IsNullOrWhiteSpace(attbName))
			{
				throw new ArgumentException($"The \"{nameof(attbName)}\" argument should be defined.", nameof(attbName));
			}
			if (string.IsNullOrWhiteSpace(ifcType))
			{
				throw new ArgumentException($"The \"{nameof(ifcType)}\" argument should be defined.", nameof(ifcType));
			}
			return $"[Attribute] {attbName} ({ifcType})";
		}

		public IAmIFCAttributeHeader Parse(string encodedString)
		{
			// Split treats '|' and '>' as separate one-character separators and drops empty
			// entries, so "IFC_Attb|>Door|>IfcLabel" gives three parts. A name containing either
			// character, or an extra segment, changes the count and fails. The first part is never
			// compared with the prefix.
			var parsed = encodedString.Split(delimiter.ToCharArray(), StringSplitOptions.RemoveEmptyEntries).ToList();
			if (parsed.Count() != 3)
			{
				throw new ArgumentException("The string representing an IFC Property is in an invalid format. " +
											$"The expected format is: \"{prefix}{delimiter}AttbName{delimiter}IFCType\".");
			}
			return new IFCAttributeDefinition
			{
				Name = parsed[1],
				IFCType = parsed[2],
			};
		}

		public bool IsIFCAttributeDefinition(string encodedString)
		{
			return encodedString.StartsWith($"{prefix}{delimiter}");
		}

		private struct IFCAttributeDefinition : IAmIFCAttributeHeader
		{
			public string Name { get; set; }
			public string IFCType { get; set; }
		}
	}
}
