/*
 * Turns a native object id into a managed wrapper whose concrete class matches the kind of object
 * the native layer reports. CreateParametricObject asks the native layer for the object's class
 * name and picks a wrapper from it. For plant items it also reads the "OCTAG::Type" attribute and
 * sends that string to the IFC branch when it starts with "IFC", or to the plant-type branch
 * otherwise. Each branch first turns the string into an enum value by exact match, then switches
 * on that enum to choose a constructor, and falls back to EnterprisePlantItem when nothing
 * matches. The class keeps no state, so the calls need no particular order.
 */
using Evrevel.Enterprise.Private.ISO15926;

namespace Evrevel.Enterprise.Private.Parametric
{
    /// <summary>
    /// Holds no fields, so every result depends only on the arguments passed in and on what the
    /// native calls return for that instance and id.
    /// </summary>
    internal static class EnterpriseParametricObjectFactory
    {
        /// <summary>
        /// Returns null only for the id -1. Every other path ends in a new expression, so two calls
        /// with the same id give two distinct wrapper objects rather than a shared one. Callers
        /// that compare wrappers by reference should keep this in mind.
        /// </summary>
        public static ParametricObject CreateParametricObject(EnterpriseInstance enterpriseInstance, int id)
        {
            // The -1 check runs before any native call, so the class-name query below is never
            // made for that id, and the caller must handle the null result.
            if (id == -1)
            {
                return null;
            }
            
            // A C# switch on a string compares with exact, case-sensitive ordinal equality, so the
            // native class name must match a case label letter for letter. A name such as
            // "oegmodel" falls through to the default generic wrapper.
            string name = Native.Enterprise_ParametricObject_ClassName(enterpriseInstance.VerifiedPtr, id);

            switch (name)
            {
                case "OEGModel":
                    return new EnterprisePlantModel(enterpriseInstance, id);

                // Plant items are the only class name that needs a second native query: the
                // wrapper depends on the item's "OCTAG::Type" attribute rather than on the class
                // name alone.
                case "OEGPlantItemObject":
                    // The raw value returned by the native Get for "OCTAG::Type" is handed to the
                    // attribute factory, which turns it into an attribute object or returns null.
                    var attribute = EnterpriseParametricAttributeFactory.CreateParametricAttribute(enterpriseInstance, Native.Enterprise_ParametricObject_Get(enterpriseInstance.VerifiedPtr, id, "OCTAG::Type"));
                    // With no type attribute the item still gets a plant-item wrapper, the same
                    // class both type branches below use when the type string is not recognised.
                    if (attribute == null)
                    {
                        return new EnterprisePlantItem(enterpriseInstance, id);
                    }

                    // The direct cast assumes the type attribute is a StringAttribute. Any other
                    // attribute class raises InvalidCastException here instead of falling back to
                    // a generic wrapper.
                    string type = ((StringAttribute)attribute).GetValue();
                    // Routing uses only the prefix. For example, "IFCWALL" goes to CreateIfcObject
                    // and yields EnterpriseIfcWall, while "Wall" goes to CreateXmPlantObject and
                    // yields EnterpriseWall. A string such as "IFCFOO" still takes the IFC branch
                    // and ends as EnterprisePlantItem there.
                    if (IsIfcObject(type))
                    {
                        return CreateIfcObject(type, enterpriseInstance, id);
                    }
                    else
                    {
                        return CreateXmPlantObject(type, enterpriseInstance, id);
                    }

                case "ClipPlane":
                    return new EnterpriseClipPlane(enterpriseInstance, id);

                // Two native class names share one wrapper class, so code holding the wrapper
                // cannot tell from its type which of the two names it came from.
                case "Viewpoint":
                case "ParamViewpoint":
                    return new EnterpriseViewpoint(enterpriseInstance, id);

                case "OrthoViewpoint":
                    return new EnterpriseOrthoViewpoint(enterpriseInstance, id);

                case "Navigation":
                    return new EnterpriseNavigation(enterpriseInstance, id);

                case "RenderSettings":
                    return new EnterpriseRenderSettings(enterpriseInstance, id);

                case "AvatarObject":
                    return new EnterpriseAvatar(enterpriseInstance, id);

                // The native class name and the wrapper name differ here, so searching for one
                // will not find the other.
                case "OEGGridObject":
                    return new EnterpriseStreamingProject(enterpriseInstance, id);

                // Any class name without a case above, including names that differ from a label
                // only by case, gets the generic parametric wrapper rather than null.
                default:
                    return new EnterpriseParametricObject(enterpriseInstance, id);
            }
        }

        /// <summary>
        /// String.StartsWith(string) with no comparison argument is case-sensitive and
        /// culture-sensitive. For example, "ifcwall" fails this test and goes to the plant-type
        /// branch, where it matches nothing and becomes EnterprisePlantItem. The test is looser
        /// than GetIfcTypeFromTypeString, which needs a full exact match.
        /// </summary>
        private static bool IsIfcObject(string type)
        {
            return type.StartsWith("IFC");
        }

        /// <summary>
        /// Works in two steps: the string is turned into an enum value, then the enum value selects
        /// a constructor. A new IFC kind needs a label in GetIfcTypeFromTypeString and a case here;
        /// with only one of them it silently becomes EnterprisePlantItem.
        /// </summary>
        private static ParametricObject CreateIfcObject(string type, EnterpriseInstance enterpriseInstance, int id)
        {
            // Returns Unknown for any string without an exact label, so this switch never has to
            // handle raw text.
            var ifcType = GetIfcTypeFromTypeString(type);

            switch (ifcType)
            {
                // All cases map one enum member to the wrapper class of the same name in the Ifc
                // namespace.
                case Ifc.EnterpriseIfcType.IfcBeam:
                    return new Ifc.EnterpriseIfcBeam(enterpriseInstance, id);
                case Ifc.EnterpriseIfcType.IfcBuilding:
                    return new Ifc.EnterpriseIfcBuilding(enterpriseInstance, id);
                case Ifc.EnterpriseIfcType.IfcBuildingElementComponent:
                    return new Ifc.EnterpriseIfcBuildingElementComponent(enterpriseInstance, id);
                case Ifc.EnterpriseIfcType.IfcBuildingElementProxy:
                    return new Ifc.EnterpriseIfcBuildingElementProxy(enterpriseInstance, id);
                // IfcBuilding, IfcBuildingStorey and IfcSite each get their own wrapper class, so
                // container kinds can be told apart by wrapper type.
                case Ifc.EnterpriseIfcType.IfcBuildingStorey:
                    return new Ifc.EnterpriseIfcBuildingStorey(enterpriseInstance, id);
                case Ifc.EnterpriseIfcType.IfcColumn:
                    return new Ifc.EnterpriseIfcColumn(enterpriseInstance, id);
                case Ifc.EnterpriseIfcType.IfcCovering:
                    return new Ifc.EnterpriseIfcCovering(enterpriseInstance, id);
                case Ifc.EnterpriseIfcType.IfcCurtainWall:
                    return new Ifc.EnterpriseIfcCurtainWall(enterpriseInstance, id);
                case Ifc.EnterpriseIfcType.IfcDistributionChamberElement:
                    return new Ifc.EnterpriseIfcDistributionChamberElement(enterpriseInstance, id);
                case Ifc.EnterpriseIfcType.IfcDistributionControlElement:
                    return new Ifc.EnterpriseIfcDistributionControlElement(enterpriseInstance, id);
                case Ifc.EnterpriseIfcType.IfcDoor:
                    return new Ifc.EnterpriseIfcDoor(enterpriseInstance, id);
                case Ifc.EnterpriseIfcType.IfcElementAssembly:
                    return new Ifc.EnterpriseIfcElementAssembly(enterpriseInstance, id);
                case Ifc.EnterpriseIfcType.IfcEnergyConversionDevice:
                    return new Ifc.EnterpriseIfcEnergyConversionDevice(enterpriseInstance, id);
                case Ifc.EnterpriseIfcType.IfcEquipmentElement:
                    return new Ifc.EnterpriseIfcEquipmentElement(enterpriseInstance, id);
                case Ifc.EnterpriseIfcType.IfcFlowController:
                    return new Ifc.EnterpriseIfcFlowController(enterpriseInstance, id);
                case Ifc.EnterpriseIfcType.IfcFlowFitting:
                    return new Ifc.EnterpriseIfcFlowFitting(enterpriseInstance, id);
                case Ifc.EnterpriseIfcType.IfcFlowMovingDevice:
                    return new Ifc.EnterpriseIfcFlowMovingDevice(enterpriseInstance, id);
                case Ifc.EnterpriseIfcType.IfcFlowSegment:
                    return new Ifc.EnterpriseIfcFlowSegment(enterpriseInstance, id);
                case Ifc.EnterpriseIfcType.IfcFlowStorageDevice:
                    return new Ifc.EnterpriseIfcFlowStorageDevice(enterpriseInstance, id);
                case Ifc.EnterpriseIfcType.IfcFlowTerminal:
                    return new Ifc.EnterpriseIfcFlowTerminal(enterpriseInstance, id);
                case Ifc.EnterpriseIfcType.IfcFlowTreatmentDevice:
                    return new Ifc.EnterpriseIfcFlowTreatmentDevice(enterpriseInstance, id);
                case Ifc.EnterpriseIfcType.IfcFooting:
                    return new Ifc.EnterpriseIfcFooting(enterpriseInstance, id);
                case Ifc.EnterpriseIfcType.IfcFurnishingElement:
                    return new Ifc.EnterpriseIfcFurnishingElement(enterpriseInstance, id);
                case Ifc.EnterpriseIfcType.IfcMember:
                    return new Ifc.EnterpriseIfcMember(enterpriseInstance, id);
                case Ifc.EnterpriseIfcType.IfcOpeningElement:
                    return new Ifc.EnterpriseIfcOpeningElement(enterpriseInstance, id);
                case Ifc.EnterpriseIfcType.IfcPile:
                    return new Ifc.EnterpriseIfcPile(enterpriseInstance, id);
                case Ifc.EnterpriseIfcType.IfcPlate:
                    return new Ifc.EnterpriseIfcPlate(enterpriseInstance, id);
                case Ifc.EnterpriseIfcType.IfcProjectionElement:
                    return new Ifc.EnterpriseIfcProjectionElement(enterpriseInstance, id);
                case Ifc.EnterpriseIfcType.IfcRailing:
                    return new Ifc.EnterpriseIfcRailing(enterpriseInstance, id);
                case Ifc.EnterpriseIfcType.IfcRamp:
                    return new Ifc.EnterpriseIfcRamp(enterpriseInstance, id);
                case Ifc.EnterpriseIfcType.IfcRampFlight:
                    return new Ifc.EnterpriseIfcRampFlight(enterpriseInstance, id);
                case Ifc.EnterpriseIfcType.IfcRoof:
                    return new Ifc.EnterpriseIfcRoof(enterpriseInstance, id);
                case Ifc.EnterpriseIfcType.IfcSite:
                    return new Ifc.EnterpriseIfcSite(enterpriseInstance, id);
                case Ifc.EnterpriseIfcType.IfcSlab:
                    return new Ifc.EnterpriseIfcSlab(enterpriseInstance, id);
                case Ifc.EnterpriseIfcType.IfcSpace:
                    return new Ifc.EnterpriseIfcSpace(enterpriseInstance, id);
                case Ifc.EnterpriseIfcType.IfcStair:
                    return new Ifc.EnterpriseIfcStair(enterpriseInstance, id);
                case Ifc.EnterpriseIfcType.IfcStairFlight:
                    return new Ifc.EnterpriseIfcStairFlight(enterpriseInstance, id);
                case Ifc.EnterpriseIfcType.IfcTransportElement:
                    return new Ifc.EnterpriseIfcTransportElement(enterpriseInstance, id);
                case Ifc.EnterpriseIfcType.IfcVirtualElement:
                    return new Ifc.EnterpriseIfcVirtualElement(enterpriseInstance, id);
                // IfcWall and IfcWallStandardCase are separate enum members with separate wrapper
                // classes. Code that handles walls has to check both.
                case Ifc.EnterpriseIfcType.IfcWall:
                    return new Ifc.EnterpriseIfcWall(enterpriseInstance, id);
                case Ifc.EnterpriseIfcType.IfcWallStandardCase:
                    return new Ifc.EnterpriseIfcWallStandardCase(enterpriseInstance, id);
                case Ifc.EnterpriseIfcType.IfcWindow:
                    return new Ifc.EnterpriseIfcWindow(enterpriseInstance, id);

                // Unknown and default share one result. The default label also catches any enum
                // member that has no case here, so such members become EnterprisePlantItem rather
                // than raising an error.
                case Ifc.EnterpriseIfcType.Unknown:
                default:
                    return new EnterprisePlantItem(enterpriseInstance, id);
            }
        }

        /// <summary>
        /// Mirrors CreateIfcObject for the plant-type names: the string is turned into an enum
        /// value, then the enum value selects a constructor. A new kind needs a label in
        /// GetXmPlantTypeFromTypeString as well as a case here.
        /// </summary>
        private static ParametricObject CreateXmPlantObject(string type, EnterpriseInstance enterpriseInstance, int id)
        {
            // Any string that reaches this point without an exact label, including one that merely
            // failed the IFC prefix test, comes back as Unknown.
            var xmPlantType = GetXmPlantTypeFromTypeString(type);

            switch (xmPlantType)
            {
                case EnterpriseXmPlantType.Equipment:
                    return new EnterpriseEquipment(enterpriseInstance, id);
                case EnterpriseXmPlantType.Panel:
                    return new EnterprisePanel(enterpriseInstance, id);
                case EnterpriseXmPlantType.Area:
                    return new EnterpriseArea(enterpriseInstance, id);
                case EnterpriseXmPlantType.Plate:
                    return new EnterprisePlate(enterpriseInstance, id);
                case EnterpriseXmPlantType.Stwall:
                    return new EnterpriseStwall(enterpriseInstance, id);
                case EnterpriseXmPlantType.Tmplate:
                    return new EnterpriseTmplate(enterpriseInstance, id);
                case EnterpriseXmPlantType.Wall:
                    return new EnterpriseWall(enterpriseInstance, id);
                // The cable-tray kinds map to six distinct wrapper classes, so a section, a
                // straight and an elbow are different types rather than one tray class.
                case EnterpriseXmPlantType.CableTraySection:
                    return new EnterpriseCableTraySection(enterpriseInstance, id);
                case EnterpriseXmPlantType.CableTray:
                    return new EnterpriseCableTray(enterpriseInstance, id);
                case EnterpriseXmPlantType.CableTrayComponent:
                    return new EnterpriseCableTrayComponent(enterpriseInstance, id);
                case EnterpriseXmPlantType.CableTrayStraight:
                    return new EnterpriseCableTrayStraight(enterpriseInstance, id);
                case EnterpriseXmPlantType.CableTrayElbow:
                    return new EnterpriseCableTrayElbow(enterpriseInstance, id);
                case EnterpriseXmPlantType.CableTrayBend:
                    return new EnterpriseCableTrayBend(enterpriseInstance, id);
                case EnterpriseXmPlantType.CableTrayReducer:
                    return new EnterpriseCableTrayReducer(enterpriseInstance, id);
                case EnterpriseXmPlantType.Site:
                    return new EnterpriseSite(enterpriseInstance, id);
                case EnterpriseXmPlantType.InstrumentPanel:
                    return new EnterpriseInstrumentPanel(enterpriseInstance, id);
                case EnterpriseXmPlantType.InstrumentCable:
                    return new EnterpriseInstrumentCable(enterpriseInstance, id);
                case EnterpriseXmPlantType.Framework:
                    return new EnterpriseFramework(enterpriseInstance, id);
                case EnterpriseXmPlantType.Floor:
                    return new EnterpriseFloor(enterpriseInstance, id);
                case EnterpriseXmPlantType.Fitting:
                    return new EnterpriseFitting(enterpriseInstance, id);
                case EnterpriseXmPlantType.Ceiling:
                    return new EnterpriseCeiling(enterpriseInstance, id);
                case EnterpriseXmPlantType.InstrumentComponent:
                    return new EnterpriseInstrumentComponent(enterpriseInstance, id);
                case EnterpriseXmPlantType.InstrumentLoop:
                    return new EnterpriseInstrumentLoop(enterpriseInstance, id);
                case EnterpriseXmPlantType.ProcessInstrument:
                    return new EnterpriseProcessInstrument(enterpriseInstance, id);
                case EnterpriseXmPlantType.HVAC:
                    return new EnterpriseHVAC(enterpriseInstance, id);
                case EnterpriseXmPlantType.HVACComponent:
                    return new EnterpriseHVACComponent(enterpriseInstance, id);
                case EnterpriseXmPlantType.HVACSegment:
                    return new EnterpriseHVACSegment(enterpriseInstance, id);
                case EnterpriseXmPlantType.HVACBend:
                    return new EnterpriseHVACBend(enterpriseInstance, id);
                case EnterpriseXmPlantType.HVACDuct:
                    return new EnterpriseHVACDuct(enterpriseInstance, id);
                case EnterpriseXmPlantType.HVACElbow:
                    return new EnterpriseHVACElbow(enterpriseInstance, id);
                case EnterpriseXmPlantType.HVACReducer:
                    return new EnterpriseHVACReducer(enterpriseInstance, id);
                case EnterpriseXmPlantType.Gensec:
                    return new EnterpriseGensec(enterpriseInstance, id);
                case EnterpriseXmPlantType.Space:
                    return new EnterpriseSpace(enterpriseInstance, id);
                case EnterpriseXmPlantType.Component:
                    return new EnterpriseComponent(enterpriseInstance, id);
                case EnterpriseXmPlantType.Jldatum:
                    return new EnterpriseJldatum(enterpriseInstance, id);
                // Pipe and piping names are distinct enum members with distinct wrappers. For
                // example, PipeTee and PipingTee, and PipeBend and PipingElbow, each produce their
                // own class.
                case EnterpriseXmPlantType.PipeLine:
                    return new EnterprisePipeLine(enterpriseInstance, id);
                case EnterpriseXmPlantType.PipeBend:
                    return new EnterprisePipeBend(enterpriseInstance, id);
                case EnterpriseXmPlantType.PipingSegment:
                    return new EnterprisePipingSegment(enterpriseInstance, id);
                case EnterpriseXmPlantType.PipingComponent:
                    return new EnterprisePipingComponent(enterpriseInstance, id);
                case EnterpriseXmPlantType.PipeTube:
                    return new EnterprisePipeTube(enterpriseInstance, id);
                case EnterpriseXmPlantType.PipingElbow:
                    return new EnterprisePipingElbow(enterpriseInstance, id);
                case EnterpriseXmPlantType.PipeWeld:
                    return new EnterprisePipeWeld(enterpriseInstance, id);
                case EnterpriseXmPlantType.PipingReducer:
                    return new EnterprisePipingReducer(enterpriseInstance, id);
                case EnterpriseXmPlantType.PipeTee:
                    return new EnterprisePipeTee(enterpriseInstance, id);
                case EnterpriseXmPlantType.PipingTee:
                    return new EnterprisePipingTee(enterpriseInstance, id);
                case EnterpriseXmPlantType.Nozzle:
                    return new EnterpriseNozzle(enterpriseInstance, id);
                case EnterpriseXmPlantType.PipeSupport:
                    return new EnterprisePipeSupport(enterpriseInstance, id);
                case EnterpriseXmPlantType.Unclassified:
                    return new EnterpriseUnclassified(enterpriseInstance, id);
                case EnterpriseXmPlantType.Cutout:
                    return new EnterpriseCutout(enterpriseInstance, id);
                case EnterpriseXmPlantType.StructuralSection:
                    return new EnterpriseStructuralSection(enterpriseInstance, id);
                case EnterpriseXmPlantType.Structural:
                    return new EnterpriseStructural(enterpriseInstance, id);
                case EnterpriseXmPlantType.Structure:
                    return new EnterpriseStructure(enterpriseInstance, id);

                // Unknown and default both give EnterprisePlantItem. This is the same wrapper the
                // plant-item path uses when the type attribute is missing, so callers cannot tell
                // a missing type from an unrecognised one by wrapper class alone.
                case EnterpriseXmPlantType.Unknown:
                default:
                    return new EnterprisePlantItem(enterpriseInstance, id);
            }
        }

        /// <summary>
        /// Exact, case-sensitive ordinal match on mixed-case names. For example, "Equipment" maps
        /// to Equipment, but "equipment" or "EQUIPMENT" map to Unknown. A string only reaches this
        /// method after failing the "IFC" prefix test.
        /// </summary>
        private static EnterpriseXmPlantType GetXmPlantTypeFromTypeString(string type)
        {
            switch (type)
            {
                case "Equipment":
                    return EnterpriseXmPlantType.Equipment;
                case "Panel":
                    return EnterpriseXmPlantType.Panel;
                case "Area":
                    return EnterpriseXmPlantType.Area;
                case "Plate":
                    return EnterpriseXmPlantType.Plate;
                case "Stwall":
                    return EnterpriseXmPlantType.Stwall;
                case "Tmplate":
                    return EnterpriseXmPlantType.Tmplate;
                case "Wall":
                    return EnterpriseXmPlantType.Wall;
                // "CableTraySection", "CableTray" and the other cable-tray names are whole-string
                // matches. A shared prefix never causes a shorter label to match, so
                // "CableTrayBend" maps only to CableTrayBend.
                case "CableTraySection":
                    return EnterpriseXmPlantType.CableTraySection;
                case "CableTray":
                    return EnterpriseXmPlantType.CableTray;
                case "CableTrayComponent":
                    return EnterpriseXmPlantType.CableTrayComponent;
                case "CableTrayStraight":
                    return EnterpriseXmPlantType.CableTrayStraight;
                case "CableTrayElbow":
                    return EnterpriseXmPlantType.CableTrayElbow;
                case "CableTrayBend":
                    return EnterpriseXmPlantType.CableTrayBend;
                case "CableTrayReducer":
                    return EnterpriseXmPlantType.CableTrayReducer;
                case "Site":
                    return EnterpriseXmPlantType.Site;
                case "InstrumentPanel":
                    return EnterpriseXmPlantType.InstrumentPanel;
                case "InstrumentCable":
                    return EnterpriseXmPlantType.InstrumentCable;
                case "Framework":
                    return EnterpriseXmPlantType.Framework;
                case "Floor":
                    return EnterpriseXmPlantType.Floor;
                case "Fitting":
                    return EnterpriseXmPlantType.Fitting;
                case "Ceiling":
                    return EnterpriseXmPlantType.Ceiling;
                case "InstrumentComponent":
                    return EnterpriseXmPlantType.InstrumentComponent;
                case "InstrumentLoop":
                    return EnterpriseXmPlantType.InstrumentLoop;
                case "ProcessInstrument":
                    return EnterpriseXmPlantType.ProcessInstrument;
                case "HVAC":
                    return EnterpriseXmPlantType.HVAC;
                case "HVACComponent":
                    return EnterpriseXmPlantType.HVACComponent;
                case "HVACSegment":
                    return EnterpriseXmPlantType.HVACSegment;
                case "HVACBend":
                    return EnterpriseXmPlantType.HVACBend;
                case "HVACDuct":
                    return EnterpriseXmPlantType.HVACDuct;
                case "HVACElbow":
                    return EnterpriseXmPlantType.HVACElbow;
                case "HVACReducer":
                    return EnterpriseXmPlantType.HVACReducer;
                case "Gensec":
                    return EnterpriseXmPlantType.Gensec;
                case "Space":
                    return EnterpriseXmPlantType.Space;
                case "Component":
                    return EnterpriseXmPlantType.Component;
                case "Jldatum":
                    return EnterpriseXmPlantType.Jldatum;
                // The label is "PipeLine" with a capital L, so "Pipeline" does not match and falls
                // to Unknown.
                case "PipeLine":
                    return EnterpriseXmPlantType.PipeLine;
                case "PipeBend":
                    return EnterpriseXmPlantType.PipeBend;
                case "PipingSegment":
                    return EnterpriseXmPlantType.PipingSegment;
                case "PipingComponent":
                    return EnterpriseXmPlantType.PipingComponent;
                case "PipeTube":
                    return EnterpriseXmPlantType.PipeTube;
                case "PipingElbow":
                    return EnterpriseXmPlantType.PipingElbow;
                case "PipeWeld":
                    return EnterpriseXmPlantType.PipeWeld;
                case "PipingReducer":
                    return EnterpriseXmPlantType.PipingReducer;
                // "PipeTee" and "PipingTee" are separate labels for separate enum members. Neither
                // acts as an alias for the other.
                case "PipeTee":
                    return EnterpriseXmPlantType.PipeTee;
                case "PipingTee":
                    return EnterpriseXmPlantType.PipingTee;
                case "Nozzle":
                    return EnterpriseXmPlantType.Nozzle;
                case "PipeSupport":
                    return EnterpriseXmPlantType.PipeSupport;
                case "Unclassified":
                    return EnterpriseXmPlantType.Unclassified;
                case "Cutout":
                    return EnterpriseXmPlantType.Cutout;
                case "StructuralSection":
                    return EnterpriseXmPlantType.StructuralSection;
                // "Structural", "Structure" and "StructuralSection" are three separate labels with
                // three separate enum members, matched by whole string.
                case "Structural":
                    return EnterpriseXmPlantType.Structural;
                case "Structure":
                    return EnterpriseXmPlantType.Structure;

                // Any unmatched string, including a misspelt or differently cased name, gives
                // Unknown, which the caller turns into EnterprisePlantItem.
                default:
                    return EnterpriseXmPlantType.Unknown;
            }
        }

        /// <summary>
        /// Labels are all upper case and each begins with "IFC", matching the prefix test in
        /// IsIfcObject. Mixed-case text such as "IfcWall" already fails that test and never reaches
        /// this method.
        /// </summary>
        private static Ifc.EnterpriseIfcType GetIfcTypeFromTypeString(string type)
        {
            switch (type)
            {
                // Each label is the IFC entity name in upper case, mapped to the enum member of
                // the same name in mixed case.
                case "IFCBEAM":
                    return Ifc.EnterpriseIfcType.IfcBeam;
                case "IFCBUILDING":
                    return Ifc.EnterpriseIfcType.IfcBuilding;
                case "IFCBUILDINGELEMENTCOMPONENT":
                    return Ifc.EnterpriseIfcType.IfcBuildingElementComponent;
                case "IFCBUILDINGELEMENTPROXY":
                    return Ifc.EnterpriseIfcType.IfcBuildingElementProxy;
                // "IFCBUILDING" and "IFCBUILDINGSTOREY" are whole-string matches, so the longer
                // name never maps to IfcBuilding.
                case "IFCBUILDINGSTOREY":
                    return Ifc.EnterpriseIfcType.IfcBuildingStorey;
                case "IFCCOLUMN":
                    return Ifc.EnterpriseIfcType.IfcColumn;
                case "IFCCOVERING":
                    return Ifc.EnterpriseIfcType.IfcCovering;
                case "IFCCURTAINWALL":
                    return Ifc.EnterpriseIfcType.IfcCurtainWall;
                case "IFCDISTRIBUTIONCHAMBERELEMENT":
                    return Ifc.EnterpriseIfcType.IfcDistributionChamberElement;
                case "IFCDISTRIBUTIONCONTROLELEMENT":
                    return Ifc.EnterpriseIfcType.IfcDistributionControlElement;
                case "IFCDOOR":
                    return Ifc.EnterpriseIfcType.IfcDoor;
                case "IFCELEMENTASSEMBLY":
                    return Ifc.EnterpriseIfcType.IfcElementAssembly;
                case "IFCENERGYCONVERSIONDEVICE":
                    return Ifc.EnterpriseIfcType.IfcEnergyConversionDevice;
                case "IFCEQUIPMENTELEMENT":
                    return Ifc.EnterpriseIfcType.IfcEquipmentElement;
                case "IFCFLOWCONTROLLER":
                    return Ifc.EnterpriseIfcType.IfcFlowController;
                case "IFCFLOWFITTING":
                    return Ifc.EnterpriseIfcType.IfcFlowFitting;
                case "IFCFLOWMOVINGDEVICE":
                    return Ifc.EnterpriseIfcType.IfcFlowMovingDevice;
                case "IFCFLOWSEGMENT":
                    return Ifc.EnterpriseIfcType.IfcFlowSegment;
                case "IFCFLOWSTORAGEDEVICE":
                    return Ifc.EnterpriseIfcType.IfcFlowStorageDevice;
                case "IFCFLOWTERMINAL":
                    return Ifc.EnterpriseIfcType.IfcFlowTerminal;
                case "IFCFLOWTREATMENTDEVICE":
                    return Ifc.EnterpriseIfcType.IfcFlowTreatmentDevice;
                case "IFCFOOTING":
                    return Ifc.EnterpriseIfcType.IfcFooting;
                case "IFCFURNISHINGELEMENT":
                    return Ifc.EnterpriseIfcType.IfcFurnishingElement;
                case "IFCMEMBER":
                    return Ifc.EnterpriseIfcType.IfcMember;
                case "IFCOPENINGELEMENT":
                    return Ifc.EnterpriseIfcType.IfcOpeningElement;
                case "IFCPILE":
                    return Ifc.EnterpriseIfcType.IfcPile;
                case "IFCPLATE":
                    return Ifc.EnterpriseIfcType.IfcPlate;
                case "IFCPROJECTIONELEMENT":
                    return Ifc.EnterpriseIfcType.IfcProjectionElement;
                case "IFCRAILING":
                    return Ifc.EnterpriseIfcType.IfcRailing;
                case "IFCRAMP":
                    return Ifc.EnterpriseIfcType.IfcRamp;
                case "IFCRAMPFLIGHT":
                    return Ifc.EnterpriseIfcType.IfcRampFlight;
                case "IFCROOF":
                    return Ifc.EnterpriseIfcType.IfcRoof;
                case "IFCSITE":
                    return Ifc.EnterpriseIfcType.IfcSite;
                case "IFCSLAB":
                    return Ifc.EnterpriseIfcType.IfcSlab;
                case "IFCSPACE":
                    return Ifc.EnterpriseIfcType.IfcSpace;
                case "IFCSTAIR":
                    return Ifc.EnterpriseIfcType.IfcStair;
                case "IFCSTAIRFLIGHT":
                    return Ifc.EnterpriseIfcType.IfcStairFlight;
                case "IFCTRANSPORTELEMENT":
                    return Ifc.EnterpriseIfcType.IfcTransportElement;
                case "IFCVIRTUALELEMENT":
                    return Ifc.EnterpriseIfcType.IfcVirtualElement;
                // "IFCWALL" and "IFCWALLSTANDARDCASE" map to different members. The longer name is
                // matched in full and never falls back to IfcWall.
                case "IFCWALL":
                    return Ifc.EnterpriseIfcType.IfcWall;
                case "IFCWALLSTANDARDCASE":
                    return Ifc.EnterpriseIfcType.IfcWallStandardCase;
                case "IFCWINDOW":
                    return Ifc.EnterpriseIfcType.IfcWindow;

                // Strings that pass the prefix test but have no label here, such as "IFCFOO", come
                // back as Unknown, which CreateIfcObject turns into EnterprisePlantItem.
                default:
                    return Ifc.EnterpriseIfcType.Unknown;
            }
        }
    }
}
