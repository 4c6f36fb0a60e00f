/*
 * Encodes an ArchiCAD property reference (group and property name) as one delimited string and
 * parses it back into an ACPropertyDefinition. Callers can test a string with IsValidFormat first,
 * because Deserialize throws on a mismatch.
 */
using System;
using System.Text.RegularExpressions;

namespace Torvoza.Galtenix.ArchiCAD
{
	public struct ACPropertyDefinition
	{
		public string GroupName { get; set; }
		public string PropertyName { get; set; }
	}
	
	public class ACPropDefSerializer : ICanSerializeACProperties
	{
		private const string prefix = @"ACPropDef";
		private const string groupNameId = "groupName";
		private const string propNameId = "propName";
		/// <summary>
		/// Each capture is [^|&gt;]*, so empty names match, but a name containing '|' or '&gt;'
		/// cannot be read back. Example: "ACPropDef|&gt;Walls|&gt;Height" yields Walls and Height.
		/// </summary>
		private readonly string pattern = $@"{prefix}\|>(?<{groupNameId}>[^|>]*)\|>(?<{propNameId}>[^|>]*)$";
		public string Serialize(string groupName, string propertyName)
		{
			return $"{prefix}|>{groupName}|>{propertyName}";
		}

		public bool IsValidFormat(string source)
		{
			return Regex.IsMatch(source, pattern);
		}

		public ACPropertyDefinition Deserialize(string source)
		{
			var match = Regex.Match(source, pattern);
			if (!match.Success)
			{
				throw new ArgumentException($"The string representing a Property Definition is in an invalid format. The expected format is:\n\t{Serialize("<GroupName>", "<PropertyName>")}");
			}
			return new ACPropertyDefinition
			{
				GroupName = match.Groups[groupNameId].Value,
				PropertyName = match.Groups[propNameId].Value,
			};
		}
	}
}
