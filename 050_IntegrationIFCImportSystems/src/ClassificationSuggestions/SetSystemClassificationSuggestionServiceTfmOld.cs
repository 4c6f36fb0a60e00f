/*
 * Picks a system classification code for an IFC element from its type object, its instance, or
 * both. The code is written into the given ClassificationSuggestion. The checks run top to bottom,
 * and the first matching branch sets the code and returns. Reordering the branches changes which
 * code an element gets. Some branches read property-set values through the inherited
 * GetTypeOrInstanceBasedOnConfig, which uses the import configuration to decide whether the type
 * or the instance supplies the value. If no branch matches, the suggestion is left untouched.
 */
using Ifc.Base.IfcClasses;
using Integration.Ifc;
using Integration.IFCImport.Systems.ImportConfiguration;

namespace Integration.IFCImport.Systems.ClassificationSuggestions
{
    class SetSystemClassificationSuggestionServiceTfmOld : ClassificationSuggestionServiceCommon, ISetSystemClassificationSuggestionService
    {
        public void SetSystemClassificationSuggestion(ClassificationSuggestion res, IfcTypeObject ifcType, IfcObject ifcInstance,
    TdbImportComponentConfiguration importConfiguration, Model.SystemAndComponentBuilder logger)
        {
            // Lamp types and light fixture types get the same code. Only the type is checked, so
            // an instance without a type object falls through.
            if (ifcType is IfcLampType)
            {
                res.SystemClassificationSuggestion = "442"; //Lights
                return;
            }

            if (ifcType is IfcLightFixtureType)
            {
                res.SystemClassificationSuggestion = "442"; //Lights
                return;
            }

            // Beams match on either the instance or the type, and are tested before columns.
            if (ifcInstance is IfcBeam || ifcType is IfcBeamType)
            {
                res.SystemClassificationSuggestion = "223"; //Beam
                return;
            }

            if (ifcType is IfcColumnType || ifcInstance is IfcColumn)
            {
                res.SystemClassificationSuggestion = "222"; //Columns
                return;
            }
            if (ifcInstance is IfcCurtainWall)
            {
                // A null type is passed, so IsExternal can only come from the curtain wall
                // instance. An external curtain wall gets "232"; any other result gets "292".
                bool isExternal = GetTypeOrInstanceBasedOnConfig(null, ifcInstance, "Pset_CurtainWallCommon.IsExternal", importConfiguration, logger)
                    .GetExPropertyBoolValue("Pset_CurtainWallCommon.IsExternal");

                if (isExternal)
                {
                    res.SystemClassificationSuggestion = "232"; //KARMUR
                }
                else
                {
                    res.SystemClassificationSuggestion = "292"; //Board
                }
                return;
            }
            // Only glass plate types get a code. Every other plate type returns without one, so it
            // never reaches the later branches.
            if (ifcType is IfcPlateType)
            {
                var plateType = (IfcPlateType)ifcType;
                if (plateType.PredefinedType == IfcPlateTypeEnum.GLASS)
                {
                    res.SystemClassificationSuggestion = "233"; // VINDU
                }
                return;
            }

            if (ifcInstance is IfcDoor || ifcType is IfcDoorStyle)
            {
                // Both door properties are read from the same object: either the type or the
                // instance, as the configuration decides.
                IfcObjectDefinition doorProps = GetTypeOrInstanceBasedOnConfig(ifcType, ifcInstance,
                    new[] { "Pset_DoorCommon.FireRating", "Pset_DoorCommon.IsExternal" },
                    importConfiguration, logger);

                var fireRating = doorProps.GetExPropertyStringValue("Pset_DoorCommon.FireRating");
                var isExtrenal = doorProps.GetExPropertyBoolValue("Pset_DoorCommon.IsExternal");
                var objName = doorProps.Name.ToString();

                // A non-empty fire rating takes precedence over IsExternal. For example, an
                // external door with fire rating "EI30" still gets "294".
                if (!string.IsNullOrEmpty(fireRating))
                {
                    res.SystemClassificationSuggestion = "294"; // Innerdører
                }
                else if (isExtrenal || objName.ToUpper().Contains("YTTER"))
                {
                    res.SystemClassificationSuggestion = "235"; //DØRER
                }
                else
                {
                    res.SystemClassificationSuggestion = "294"; // Innerdører
                }

                return;
            }
            if (ifcInstance is IfcSlab || ifcType is IfcSlabType)
            {
                // When the configuration selects the instance, the instance's PredefinedType is
                // used; otherwise the type's. The matching object must therefore be an IfcSlab or
                // an IfcSlabType for its cast to succeed.
                var predefinedType = GetTypeOrInstanceBasedOnConfig(ifcType, ifcInstance, "PredefinedType", importConfiguration, logger) == ifcInstance ? 
                    ((IfcSlab)ifcInstance).PredefinedType : ((IfcSlabType)ifcType).PredefinedType;

                switch (predefinedType)
                {
                    case IfcSlabTypeEnum.FLOOR:
                    case IfcSlabTypeEnum.NOTDEFINED:
                        res.SystemClassificationSuggestion = "225"; //GULVER
                        break;
                    case IfcSlabTypeEnum.ROOF:
                        res.SystemClassificationSuggestion = "213"; //Roof
                        break;
                    // Any other slab type returns without a code.
                    default:
                        break;
                }
                return;
            }
            // Plain walls and standard-case walls follow the same external/internal split as
            // curtain walls. Here, though, the type may supply the value.
            if (ifcInstance is IfcWall || ifcType is IfcWallType || ifcInstance is IfcWallStandardCase)
            {
                var isExternal = GetTypeOrInstanceBasedOnConfig(ifcType, ifcInstance, "Pset_WallCommon.IsExternal", importConfiguration, logger)
                    .GetExPropertyBoolValue("Pset_WallCommon.IsExternal");
                if (isExternal)
                {
                    res.SystemClassificationSuggestion = "232"; //KARMUR
                }
                else
                {
                    res.SystemClassificationSuggestion = "292"; //Board
                }
                return;
            }

            // Windows use the same split: external gets "233", anything else gets "293".
            if (ifcInstance is IfcWindow || ifcType is IfcWindowStyle)
            {
                var isExternal = GetTypeOrInstanceBasedOnConfig(ifcType, ifcInstance, "Pset_WindowCommon.IsExternal", importConfiguration, logger)
                    .GetExPropertyBoolValue("Pset_WindowCommon.IsExternal");
                if (isExternal)
                {
                    res.SystemClassificationSuggestion = "233"; // VINDU
                }
                else
                {
                    res.SystemClassificationSuggestion = "293"; // INDR.VINDU
                }
                return;
            }

            // Stairs are matched on the instance only, and IsExternal is read from the instance
            // alone, since no type is passed.
            if (ifcInstance is IfcStair)
            {
                IfcStair stair = (IfcStair)ifcInstance;
                var isExternal = GetTypeOrInstanceBasedOnConfig(null, stair, "Pset_StairCommon.IsExternal", importConfiguration, logger)
                    .GetExPropertyBoolValue("Pset_StairCommon.IsExternal");
                if (isExternal)
                {
                    res.SystemClassificationSuggestion = "237"; //Rampe
                }
                else
                {
                    res.SystemClassificationSuggestion = "297"; //Trapper indv
                }
                return;
            }
            if (ifcInstance is IfcFooting)
            {
                res.SystemClassificationSuggestion = "214"; //Fundation
                return;
            }
            // Furniture matches on either of two type classes or on the instance.
            if (ifcType is IfcFurnitureType || ifcType is IfcFurnishingElementType || ifcInstance is IfcFurnishingElement)
            {
				res.SystemClassificationSuggestion = "286"; //Tema inventar
                return;
            }
            if (ifcType is IfcSanitaryTerminalType)
            {
                res.SystemClassificationSuggestion = "318"; //hjælpeinventar
                return;
            }
            if (ifcType is IfcTransportElementType)
            {
                IfcTransportElementTypeEnum tET = ((IfcTransportElementType)ifcType).PredefinedType;

                // Escalators and moving walkways share one code. User-defined, undefined and any
                // other value return without a code.
                switch (tET)
                {
                    case IfcTransportElementTypeEnum.ELEVATOR:
                        res.SystemClassificationSuggestion = "621";//Termanlag
                        break;
                    case IfcTransportElementTypeEnum.ESCALATOR:
                        res.SystemClassificationSuggestion = "633";//Trapper.
                        break;
                    case IfcTransportElementTypeEnum.MOVINGWALKWAY:
                        res.SystemClassificationSuggestion = "633";//Trapper.
                        break;
                    case IfcTransportElementTypeEnum.USERDEFINED:
                    case IfcTransportElementTypeEnum.NOTDEFINED:
                    default:
                        break;
                }
                return;
            }
        }
    }
}
