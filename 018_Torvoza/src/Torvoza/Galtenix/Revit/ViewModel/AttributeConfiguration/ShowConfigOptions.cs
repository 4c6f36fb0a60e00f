/*
 * Bit flags choosing which attribute configuration kinds to show; values combine with bitwise OR.
 */
using System;

namespace Torvoza.Galtenix.Revit.ViewModel.AttributeConfiguration
{
	[Flags]
	public enum ShowConfigOptions
	{
		None = 0,
		
		ShowRoomAttributeConfigs = 1 << 0,
		ShowStandardRoomAttributeConfigs = 1 << 1,
		
		ShowSpaceAttributeConfigs = 1 << 2,
		ShowStandardSpaceAttributeConfigs = 1 << 3,
		
		ShowArticleAttributeConfigs = 1 << 4,
		ShowAreaAttributeConfigs = 1 << 5,
		ShowOccurrenceAttributeConfigs = 1 << 6,

		ShowMechanicalSystemConfigs = 1 << 7,
		ShowElectricalSystemConfigs = 1 << 8,
		ShowPipingSystemConfigs = 1 << 9,
		/// <summary>
		/// Combines bits 7, 8 and 9: 128 | 256 | 512 = 896 (0x380).
		/// </summary>
		ShowSystemsConfigs = ShowMechanicalSystemConfigs | ShowElectricalSystemConfigs | ShowPipingSystemConfigs,
		
		/// <summary>
		/// Sets all low sixteen bits, covering every flag above (bits 0 to 9) plus bits 10 to 15.
		/// </summary>
		ShowAllAvailableConfigs = 0xFFFF,

	}
}
