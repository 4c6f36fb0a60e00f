/*
 * Measurement tool that lists and clears measurements, picks a unit and unit-label mode, toggles
 * use of the hit point, bound vertex or bound edge, each bound kind with its own accuracy, and
 * styles the drawn line and label font.
 */
namespace Evrevel.Enterprise
{
	using System.Collections.Generic;
	using System.Drawing;

	public interface MeasurementTool : Tool
	{
		IList<Measurement> Measurements();

		void ClearMeasurements();

		MeasurementUnit Unit { get; set; }

		MeasurementUnitName UnitDisplayMode { get; set; }

		bool UseHitPoint { get; set; }

		bool UseBoundVertex { get; set; }

		bool UseBoundEdge { get; set; }

		float BoundVertexAccuracy { get; set; }

		float BoundEdgeAccuracy { get; set; }

		Color LineColor { get; set; }

		LineStyle LineStyle { get; set; }

		float LineWidthScaleFactor { get; set; }

		Color FontColor { get; set; }

		float FontPointSize { get; set; }

		string FontFamily { get; set; }

		string FontStyle { get; set; }
	}

	/// <summary>
	/// As the zero member, METRE is the default unit value.
	/// </summary>
	public enum MeasurementUnit
	{
		METRE,
		MILLIMETRE,
		CENTIMETRE,
		YARD,
		INCH,
		FEET
	}

	public enum MeasurementUnitName
	{
		LONG,
		SHORT,
		NONE
	}
}
