/*
 * Internal plant item kinds with explicit, contiguous values from Equipment = 0 to Unknown = 52.
 */
namespace Evrevel.Enterprise.Private.ISO15926
{
	/// <summary>
	/// As with any enum, default(EnterpriseXmPlantType) is Equipment, not Unknown, and casting an
	/// int outside 0 to 52 yields an unnamed value rather than Unknown.
	/// </summary>
	internal enum EnterpriseXmPlantType
	{
		Equipment = 0,
		Panel = 1,
		Area = 2,
		Plate = 3,
		Stwall = 4,
		Tmplate = 5,
		Wall = 6,
		CableTraySection = 7,
		CableTray = 8,
		CableTrayComponent = 9,
		CableTrayStraight = 10,
		CableTrayElbow = 11,
		CableTrayBend = 12,
		CableTrayReducer = 13,
		Site = 14,
		InstrumentPanel = 15,
		InstrumentCable = 16,
		Framework = 17,
		Floor = 18,
		Fitting = 19,
		Ceiling = 20,
		InstrumentComponent = 21,
		InstrumentLoop = 22,
		ProcessInstrument = 23,
		HVAC = 24,
		HVACComponent = 25,
		HVACSegment = 26,
		HVACBend = 27,
		HVACDuct = 28,
		HVACElbow = 29,
		HVACReducer = 30,
		Gensec = 31,
		Space = 32,
		Component = 33,
		Jldatum = 34,
		PipeLine = 35,
		PipeBend = 36,
		PipingSegment = 37,
		PipingComponent = 38,
		PipeTube = 39,
		PipingElbow = 40,
		PipeWeld = 41,
		PipingReducer = 42,
		PipeTee = 43,
		/// <summary>
		/// PipeTee and PipingTee are separate members, 43 and 44.
		/// </summary>
		PipingTee = 44,
		Nozzle = 45,
		PipeSupport = 46,
		Unclassified = 47,
		Cutout = 48,
		StructuralSection = 49,
		Structural = 50,
		Structure = 51,
		Unknown = 52
	};
}
