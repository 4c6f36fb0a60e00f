// The IFC object kinds of the viewer SDK; the engine object wrappers in Private/Ifc implement them.
namespace Evrevel.Enterprise.Ifc
{
	/// <summary>An IfcBeam object of the model.</summary>
	public interface IfcBeam : IfcProduct
	{
	}

	/// <summary>An IfcBuilding object of the model.</summary>
	public interface IfcBuilding : IfcSpatialStructureElement
	{
	}

	/// <summary>An IfcBuildingElementComponent object of the model.</summary>
	public interface IfcBuildingElementComponent : IfcProduct
	{
	}

	/// <summary>An IfcBuildingElementProxy object of the model.</summary>
	public interface IfcBuildingElementProxy : IfcProduct
	{
	}

	/// <summary>An IfcBuildingStorey object of the model.</summary>
	public interface IfcBuildingStorey : IfcSpatialStructureElement
	{
	}

	/// <summary>An IfcColumn object of the model.</summary>
	public interface IfcColumn : IfcProduct
	{
	}

	/// <summary>An IfcCovering object of the model.</summary>
	public interface IfcCovering : IfcProduct
	{
	}

	/// <summary>An IfcCurtainWall object of the model.</summary>
	public interface IfcCurtainWall : IfcProduct
	{
	}

	/// <summary>An IfcDistributionChamberElement object of the model.</summary>
	public interface IfcDistributionChamberElement : IfcProduct
	{
	}

	/// <summary>An IfcDistributionControlElement object of the model.</summary>
	public interface IfcDistributionControlElement : IfcProduct
	{
	}

	/// <summary>An IfcDoor object of the model.</summary>
	public interface IfcDoor : IfcProduct
	{
	}

	/// <summary>An IfcElementAssembly object of the model.</summary>
	public interface IfcElementAssembly : IfcProduct
	{
	}

	/// <summary>An IfcEnergyConversionDevice object of the model.</summary>
	public interface IfcEnergyConversionDevice : IfcProduct
	{
	}

	/// <summary>An IfcEquipmentElement object of the model.</summary>
	public interface IfcEquipmentElement : IfcProduct
	{
	}

	/// <summary>An IfcFlowController object of the model.</summary>
	public interface IfcFlowController : IfcProduct
	{
	}

	/// <summary>An IfcFlowFitting object of the model.</summary>
	public interface IfcFlowFitting : IfcProduct
	{
	}

	/// <summary>An IfcFlowMovingDevice object of the model.</summary>
	public interface IfcFlowMovingDevice : IfcProduct
	{
	}

	/// <summary>An IfcFlowSegment object of the model.</summary>
	public interface IfcFlowSegment : IfcProduct
	{
	}

	/// <summary>An IfcFlowStorageDevice object of the model.</summary>
	public interface IfcFlowStorageDevice : IfcProduct
	{
	}

	/// <summary>An IfcFlowTerminal object of the model.</summary>
	public interface IfcFlowTerminal : IfcProduct
	{
	}

	/// <summary>An IfcFlowTreatmentDevice object of the model.</summary>
	public interface IfcFlowTreatmentDevice : IfcProduct
	{
	}

	/// <summary>An IfcFooting object of the model.</summary>
	public interface IfcFooting : IfcProduct
	{
	}

	/// <summary>An IfcFurnishingElement object of the model.</summary>
	public interface IfcFurnishingElement : IfcProduct
	{
	}

	/// <summary>An IfcMember object of the model.</summary>
	public interface IfcMember : IfcProduct
	{
	}

	/// <summary>An IfcOpeningElement object of the model.</summary>
	public interface IfcOpeningElement : IfcProduct
	{
	}

	/// <summary>An IfcPile object of the model.</summary>
	public interface IfcPile : IfcProduct
	{
	}

	/// <summary>An IfcPlate object of the model.</summary>
	public interface IfcPlate : IfcProduct
	{
	}

	/// <summary>An IfcProjectionElement object of the model.</summary>
	public interface IfcProjectionElement : IfcProduct
	{
	}

	/// <summary>An IfcRailing object of the model.</summary>
	public interface IfcRailing : IfcProduct
	{
	}

	/// <summary>An IfcRamp object of the model.</summary>
	public interface IfcRamp : IfcProduct
	{
	}

	/// <summary>An IfcRampFlight object of the model.</summary>
	public interface IfcRampFlight : IfcProduct
	{
	}

	/// <summary>An IfcRoof object of the model.</summary>
	public interface IfcRoof : IfcProduct
	{
	}

	/// <summary>An IfcSite object of the model.</summary>
	public interface IfcSite : IfcSpatialStructureElement
	{
	}

	/// <summary>An IfcSlab object of the model.</summary>
	public interface IfcSlab : IfcProduct
	{
	}

	/// <summary>An IfcSpace object of the model.</summary>
	public interface IfcSpace : IfcSpatialStructureElement
	{
	}

	/// <summary>An IfcStair object of the model.</summary>
	public interface IfcStair : IfcProduct
	{
	}

	/// <summary>An IfcStairFlight object of the model.</summary>
	public interface IfcStairFlight : IfcProduct
	{
	}

	/// <summary>An IfcTransportElement object of the model.</summary>
	public interface IfcTransportElement : IfcProduct
	{
	}

	/// <summary>An IfcVirtualElement object of the model.</summary>
	public interface IfcVirtualElement : IfcProduct
	{
	}

	/// <summary>An IfcWall object of the model.</summary>
	public interface IfcWall : IfcProduct
	{
	}

	/// <summary>An IfcWallStandardCase object of the model.</summary>
	public interface IfcWallStandardCase : IfcProduct
	{
	}

	/// <summary>An IfcWindow object of the model.</summary>
	public interface IfcWindow : IfcProduct
	{
	}
}
