using System;
using Integration.Concepts.Model;

namespace Torvoza.Galtenix.ArchiCAD.Classes
{
	/// <summary>
	/// A zone of the model, linked to a room. Its number is the zone's ROOM_NUMBER parameter.
	/// </summary>
	public class AcZoneItem : ACExternalItem, ISpatialExternalItem
	{
		public const string NumberParameter = "ROOM_NUMBER";

		public AcZoneItem(ACElementInfo zone)
			: this(zone, FromContainer<ReadZoneParameterValues>(), FromContainer<WriteZoneParameterValues>())
		{
		}

		public AcZoneItem(ACElementInfo zone, Func<ICanReadElementParameterValues> reader, Func<ICanWriteParameterValues> writer)
			: base(zone, reader, writer)
		{
		}

		public override string AcTypeName => "Zone";

		public string Number
		{
			get
			{
				var number = ReadParameter(NumberParameter);
				return number.IsDefined ? number.Value : null;
			}
		}
	}
}
