// The ISO 15926 plant item kinds of the viewer SDK; the engine object wrappers in Private/ISO15926 implement them.
namespace Evrevel.Enterprise.ISO15926
{
	/// <summary>A Area plant item.</summary>
	public interface Area : PlantItem
	{
	}

	/// <summary>A CableTray plant item.</summary>
	public interface CableTray : PlantItem
	{
	}

	/// <summary>A CableTrayBend plant item.</summary>
	public interface CableTrayBend : PlantItem
	{
	}

	/// <summary>A CableTrayComponent plant item.</summary>
	public interface CableTrayComponent : PlantItem
	{
	}

	/// <summary>A CableTrayElbow plant item.</summary>
	public interface CableTrayElbow : PlantItem
	{
	}

	/// <summary>A CableTrayReducer plant item.</summary>
	public interface CableTrayReducer : PlantItem
	{
	}

	/// <summary>A CableTraySection plant item.</summary>
	public interface CableTraySection : PlantItem
	{
	}

	/// <summary>A CableTrayStraight plant item.</summary>
	public interface CableTrayStraight : PlantItem
	{
	}

	/// <summary>A Ceiling plant item.</summary>
	public interface Ceiling : PlantItem
	{
	}

	/// <summary>A Component plant item.</summary>
	public interface Component : PlantItem
	{
	}

	/// <summary>A Cutout plant item.</summary>
	public interface Cutout : PlantItem
	{
	}

	/// <summary>A Equipment plant item.</summary>
	public interface Equipment : PlantItem
	{
	}

	/// <summary>A Fitting plant item.</summary>
	public interface Fitting : PlantItem
	{
	}

	/// <summary>A Floor plant item.</summary>
	public interface Floor : PlantItem
	{
	}

	/// <summary>A Framework plant item.</summary>
	public interface Framework : PlantItem
	{
	}

	/// <summary>A Gensec plant item.</summary>
	public interface Gensec : PlantItem
	{
	}

	/// <summary>A HVAC plant item.</summary>
	public interface HVAC : PlantItem
	{
	}

	/// <summary>A HVACBend plant item.</summary>
	public interface HVACBend : PlantItem
	{
	}

	/// <summary>A HVACComponent plant item.</summary>
	public interface HVACComponent : PlantItem
	{
	}

	/// <summary>A HVACDuct plant item.</summary>
	public interface HVACDuct : PlantItem
	{
	}

	/// <summary>A HVACElbow plant item.</summary>
	public interface HVACElbow : PlantItem
	{
	}

	/// <summary>A HVACReducer plant item.</summary>
	public interface HVACReducer : PlantItem
	{
	}

	/// <summary>A HVACSegment plant item.</summary>
	public interface HVACSegment : PlantItem
	{
	}

	/// <summary>A InstrumentCable plant item.</summary>
	public interface InstrumentCable : PlantItem
	{
	}

	/// <summary>A InstrumentComponent plant item.</summary>
	public interface InstrumentComponent : PlantItem
	{
	}

	/// <summary>A InstrumentLoop plant item.</summary>
	public interface InstrumentLoop : PlantItem
	{
	}

	/// <summary>A InstrumentPanel plant item.</summary>
	public interface InstrumentPanel : PlantItem
	{
	}

	/// <summary>A Jldatum plant item.</summary>
	public interface Jldatum : PlantItem
	{
	}

	/// <summary>A Nozzle plant item.</summary>
	public interface Nozzle : PlantItem
	{
	}

	/// <summary>A Panel plant item.</summary>
	public interface Panel : PlantItem
	{
	}

	/// <summary>A PipeBend plant item.</summary>
	public interface PipeBend : PlantItem
	{
	}

	/// <summary>A PipeLine plant item.</summary>
	public interface PipeLine : PlantItem
	{
	}

	/// <summary>A PipeSupport plant item.</summary>
	public interface PipeSupport : PlantItem
	{
	}

	/// <summary>A PipeTee plant item.</summary>
	public interface PipeTee : PlantItem
	{
	}

	/// <summary>A PipeTube plant item.</summary>
	public interface PipeTube : PlantItem
	{
	}

	/// <summary>A PipeWeld plant item.</summary>
	public interface PipeWeld : PlantItem
	{
	}

	/// <summary>A PipingComponent plant item.</summary>
	public interface PipingComponent : PlantItem
	{
	}

	/// <summary>A PipingElbow plant item.</summary>
	public interface PipingElbow : PlantItem
	{
	}

	/// <summary>A PipingReducer plant item.</summary>
	public interface PipingReducer : PlantItem
	{
	}

	/// <summary>A PipingSegment plant item.</summary>
	public interface PipingSegment : PlantItem
	{
	}

	/// <summary>A PipingTee plant item.</summary>
	public interface PipingTee : PlantItem
	{
	}

	/// <summary>A Plate plant item.</summary>
	public interface Plate : PlantItem
	{
	}

	/// <summary>A ProcessInstrument plant item.</summary>
	public interface ProcessInstrument : PlantItem
	{
	}

	/// <summary>A Site plant item.</summary>
	public interface Site : PlantItem
	{
	}

	/// <summary>A Space plant item.</summary>
	public interface Space : PlantItem
	{
	}

	/// <summary>A Structural plant item.</summary>
	public interface Structural : PlantItem
	{
	}

	/// <summary>A StructuralSection plant item.</summary>
	public interface StructuralSection : PlantItem
	{
	}

	/// <summary>A Structure plant item.</summary>
	public interface Structure : PlantItem
	{
	}

	/// <summary>A Stwall plant item.</summary>
	public interface Stwall : PlantItem
	{
	}

	/// <summary>A Tmplate plant item.</summary>
	public interface Tmplate : PlantItem
	{
	}

	/// <summary>A Unclassified plant item.</summary>
	public interface Unclassified : PlantItem
	{
	}

	/// <summary>A Wall plant item.</summary>
	public interface Wall : PlantItem
	{
	}
}
