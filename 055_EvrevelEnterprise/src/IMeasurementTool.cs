/*
 * Obsolete tool variant that lists IMeasurement items and clears them all.
 */
namespace Evrevel.Enterprise
{
	using System;
	using System.Collections.Generic;

	[Obsolete("use MeasurementTool")]
	public interface IMeasurementTool : ITool
	{
		System.Collections.Generic.IList<IMeasurement> Measurements();

		void ClearMeasurements();
	}
}
