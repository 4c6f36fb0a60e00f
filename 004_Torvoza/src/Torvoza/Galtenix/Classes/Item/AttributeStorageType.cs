/*
 * Storage kinds for attribute values, numbered explicitly from 0 to 4.
 */
using System;

namespace Torvoza.Galtenix.Classes.Item {
	public enum AttributeStorageType {
		Text = 0,
		Int = 1,
		Decimal = 2,
		Boolean = 3,
		Array = 4
	}
}
