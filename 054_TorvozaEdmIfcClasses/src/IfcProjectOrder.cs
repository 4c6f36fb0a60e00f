/*
 * Loads a project order's identifier, status and predefined type from a DataRow, after the base
 * class reads its own columns.
 */
using System;
using System.Data;
namespace Torvoza.Edm.IfcClasses
{
	public class IfcProjectOrder : IfcControl
	{
		public IfcIdentifier ID
		{
			get;
			private set;
		}

		public IfcProjectOrderTypeEnum PredefinedType
		{
			get;
			private set;
		}

		public IfcLabel Status
		{
			get;
			private set;
		}
		protected override void LoadValues(DataRow row)
		{
			base.LoadValues(row);
			this.ID = (IfcIdentifier)row.Field<string>("ID");
			string text = row.Field<string>("PredefinedType");
			// A null or empty column leaves PredefinedType at the enum's default. A name outside
			// the enum makes Enum.Parse throw ArgumentException.
			if (!string.IsNullOrEmpty(text))
			{
				this.PredefinedType = (IfcProjectOrderTypeEnum)Enum.Parse(typeof(IfcProjectOrderTypeEnum), text);
			}
			this.Status = (IfcLabel)row.Field<string>("Status");
		}
	}
}
