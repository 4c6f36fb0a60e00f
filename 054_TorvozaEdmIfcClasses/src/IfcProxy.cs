/*
 * Loads a proxy's Tag label and its ProxyType, which is parsed by name into IfcObjectTypeEnum.
 */
using System;
using System.Data;
namespace Torvoza.Edm.IfcClasses
{
	public class IfcProxy : IfcProduct
	{
		public IfcObjectTypeEnum ProxyType
		{
			get;
			private set;
		}

		public IfcLabel Tag
		{
			get;
			private set;
		}
		protected override void LoadValues(DataRow row)
		{
			base.LoadValues(row);
			string text = row.Field<string>("ProxyType");
			// Null or empty text skips parsing and keeps ProxyType at its default.
			if (!string.IsNullOrEmpty(text))
			{
				this.ProxyType = (IfcObjectTypeEnum)Enum.Parse(typeof(IfcObjectTypeEnum), text);
			}
			this.Tag = (IfcLabel)row.Field<string>("Tag");
		}
	}
}
