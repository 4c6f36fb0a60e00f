using System;
using Domain;
using Domain.Services;
using Vulcan;
using VulcanRTFuncs;
namespace Torvoza.Galtenix.Classes {
	/// <summary>Base Class for Dynamically Created DBRecordColumns (Search Columns, exclusive list Columns and Info Lists</summary>
	public class DynamicDBRecordColumn : DBRecordListColumnExtra {
		/// <summary>
		/// Backing fields are never assigned in this class, so the properties return null unless a
		/// derived class sets them through other means.
		/// </summary>
		private Domain.DynGui.FieldCache oField;
		private string cAttributeID;
		private string cTablePrefix;
		public virtual String AttributeID{
			get { return cAttributeID;}}
		public virtual String TablePrefix{
			get { return cTablePrefix;}}
		public virtual Domain.DynGui.FieldCache FieldCache{
			get { return oField;}}
	}
}
