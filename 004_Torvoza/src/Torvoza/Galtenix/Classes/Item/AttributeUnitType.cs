/*
 * Unit kinds for attributes, each numbered explicitly from 0 through 10.
 */
using System;

namespace Torvoza.Galtenix.Classes.Item {
	public enum AttributeUnitType {
		Text = 0,
		ID = 1,
		ForeignKeyID =2,
		Area = 3,
		Length = 4,
		Integer = 5,
		Numeric = 6,
		Logic = 7,
		Date = 8,
		DateTime = 9,
		Hidden = 10
	}
}
