/*
 * Encodes an IFC property reference (property set, property name and IFC type) as
 * "IFC_Prop|>pset|>name|>type", formats a "pset: name (type)" label, and parses the encoded form
 * into a private IAmIFCPropertyHeader struct. Serialize and FormatDescription reject null or
 * whitespace-only parts. IsIFCPropertyDefinition checks only the prefix.
 */
using System;
using System.Linq;

namespace Torvoza.Galtenix.ArchiCAD
{
	public class IFCPropertySerializer : ICanParseIFCPropertyDefinition, ICanSerializeIFCPropertyDefinition
	{
		private const string prefix = @"IFC_Prop";
		private const string delimiter = "|>";
		public string Serialize(string psetName, string pname, string ifcType)
		{
			if (string.IsNullOrWhiteSpace(psetName))
			{
				throw new ArgumentException($"The \"{nameof(psetName)}\" argument should be defined.", nameof(psetName));
			}
			if (string.IsNullOrWhiteSpace(pname))
			{
				throw new ArgumentException($"The \"{nameof(pname)}\" argument should be defined.", nameof(pname));
			}
			if (string.IsNullOrWhiteSpace(ifcType))
			{
				throw new ArgumentException($"The \"{nameof(ifcType)}\" argument should be defined.", nameof(ifcType));
			}
			// Aggregate joins the four parts with the delimiter; for example, Pset_WallCommon,
			// FireRating and IfcLabel become "IFC_Prop|>Pset_WallCommon|>FireRating|>IfcLabel".
			return new[] {prefix, psetName, pname, ifcType}.Aggregate((res, next) => res + delimiter + next);
		}

		public string FormatDescription(string psetName, string pname, string ifcType)
		{
			if (string.IsNullOrWhiteSpace(psetName))
			{
				throw new ArgumentException($"The \"{nameof(psetName)}\" argument should be defined.", nameof(psetName));
			}
			if (string.IsNullOrWhiteSpace(pname))
			{
				throw new ArgumentException($"The \"{nameof(pname)}\" argument should be defined.", nameof(pname));
			}
			if (string.IsNullOrWhiteSpace(ifcType))
			{
				throw new ArgumentException($"The \"{nameof(ifcType)}\" argument should be defined.", nameof(ifcType));
			}
			return $"{psetName}: {pname} ({ifcType})";
		}

		public IAmIFCPropertyHeader Parse(string encodedString)
		{
			// Split uses '|' and '>' each as a separator and removes empty entries, so a valid
			// string gives exactly four parts, read at indexes 1 to 3 below. The prefix part is
			// not checked, and a name holding either character shifts the count.
			var parsed = encodedString.Split(delimiter.ToCharArray(), StringSplitOptions.RemoveEmptyEntries).ToList();
			if (parsed.Count() != 4)
			{
				throw new ArgumentException("The string representing an IFC Property is in an invalid format. " +
											$"The expected format is: \"{prefix}{delimiter}PSetName{delimiter}PName{delimiter}IFCType\".");
			}
			return new IFCPropertyDefinition
			{
				PSetName = parsed[1],
				Name = parsed[2],
				IFCType = parsed[3],
			};
		}

		public bool IsIFCPropertyDefinition(string encodedString)
		{
			return encodedString.StartsWith($"{prefix}{delimiter}");
		}

		private struct IFCPropertyDefinition : IAmIFCPropertyHeader
		{
			public string Name { get; set; }
			public string PSetName { get; set; }
			public string IFCType { get; set; }
		}
	}
}
