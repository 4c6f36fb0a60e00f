/*
 * Declares the add-on's state and codec contracts: zone and object selection state updated on
 * selection changes and on login, parsers and serializers that turn IFC attribute and property
 * definitions and ArchiCAD properties into encoded strings and back, and a COM-visible subscriber
 * notified on context entry.
 */
namespace Torvoza.Galtenix.ArchiCAD
{
	public interface IAmObjectSelectionState
	{
		void UpdateObjectSelection(global::System.Collections.Generic.IEnumerable<string> objectGuids);
		void UpdateObjectSelectionOnLogin();
		void Reset();
	}

	public interface IAmZoneSelectionState
	{
		void UpdateZoneSelection(global::System.Collections.Generic.IEnumerable<string> zoneGuids);
		void UpdateZoneSelectionOnLogin();
		void Reset();
	}

	/// <summary>
	/// Each parser pairs Parse with a test that reports whether a string holds that kind of
	/// definition.
	/// </summary>
	public interface ICanParseIFCPropertyDefinition
	{
		IAmIFCPropertyHeader Parse(string encodedString);
		bool IsIFCPropertyDefinition(string encodedString);
	}

	public interface ICanParseIFCAttributeDefinition
	{
		IAmIFCAttributeHeader Parse(string encodedString);
		bool IsIFCAttributeDefinition(string encodedString);
	}

	public interface IAmIFCAttributeHeader
	{
		string Name { get; }
		string IFCType { get; }
	}

	public interface IAmIFCPropertyHeader
	{
		string Name { get; }
		string PSetName { get; }
		string IFCType { get; }
	}

	/// <summary>
	/// Serialize and Deserialize convert between a group and property name pair and an encoded
	/// string; IsValidFormat reports whether a string has that encoding.
	/// </summary>
	public interface ICanSerializeACProperties
	{
		string Serialize(string groupName, string propertyName);
		bool IsValidFormat(string source);
		ACPropertyDefinition Deserialize(string source);
	}

	public interface ICanSerializeIFCAttributeDefinition
	{
		string Serialize(string attbName, string ifcType);
		string FormatDescription(string attbName, string ifcType);
	}

	public interface ICanSerializeIFCPropertyDefinition
	{
		string Serialize(string psetName, string pname, string ifcType);
		string FormatDescription(string psetName, string pname, string ifcType);
	}

	/// <summary>
	/// The fixed Guid attribute gives the interface a stable COM identity.
	/// </summary>
	[global::System.Runtime.InteropServices.Guid("272C8765-FCA3-48D5-8870-28EE2DC6990F")]
	public interface IArchiCADContextSubscriber
	{
		void NotifyContextEntry();
	}
}
