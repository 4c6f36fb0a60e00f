/*
 * Internal IFC entity kinds with explicit, contiguous values from IfcBeam = 0 to Unknown = 42.
 */
namespace Evrevel.Enterprise.Private.Ifc
{
	/// <summary>
	/// default(EnterpriseIfcType) is IfcBeam, not Unknown; casting an int outside 0 to 42 gives an
	/// unnamed value, so an Unknown fallback must be assigned explicitly.
	/// </summary>
	internal enum EnterpriseIfcType
	{
		IfcBeam = 0,
		IfcBuilding = 1,
		IfcBuildingElementComponent = 2,
		IfcBuildingElementProxy = 3,
		IfcBuildingStorey = 4,
		IfcColumn = 5,
		IfcCovering = 6,
		IfcCurtainWall = 7,
		IfcDistributionChamberElement = 8,
		IfcDistributionControlElement = 9,
		IfcDoor = 10,
		IfcElementAssembly = 11,
		IfcEnergyConversionDevice = 12,
		IfcEquipmentElement = 13,
		IfcFlowController = 14,
		IfcFlowFitting = 15,
		IfcFlowMovingDevice = 16,
		IfcFlowSegment = 17,
		IfcFlowStorageDevice = 18,
		IfcFlowTerminal = 19,
		IfcFlowTreatmentDevice = 20,
		IfcFooting = 21,
		IfcFurnishingElement = 22,
		IfcMember = 23,
		IfcOpeningElement = 24,
		IfcPile = 25,
		IfcPlate = 26,
		IfcProjectionElement = 27,
		IfcRailing = 28,
		IfcRamp = 29,
		IfcRampFlight = 30,
		IfcRoof = 31,
		IfcSite = 32,
		IfcSlab = 33,
		IfcSpace = 34,
		IfcStair = 35,
		IfcStairFlight = 36,
		IfcTransportElement = 37,
		IfcVirtualElement = 38,
		IfcWall = 39,
		/// <summary>
		/// IfcWall and IfcWallStandardCase are distinct values, 39 and 40.
		/// </summary>
		IfcWallStandardCase = 40,
		IfcWindow = 41,
		Unknown = 42
	};
}
