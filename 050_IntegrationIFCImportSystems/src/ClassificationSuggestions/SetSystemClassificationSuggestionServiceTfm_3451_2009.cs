/*
 * Picks one system classification code for an IFC component. It tests the instance and the type
 * against a fixed sequence of IFC classes and writes the code of the first matching branch into
 * the suggestion it is given. Some classes map straight to a code. Others read IsExternal,
 * LoadBearing, PredefinedType, Name or property-set flags from whichever object, type or instance,
 * the inherited GetTypeOrInstanceBasedOnConfig returns for the configuration. The suggestion is
 * changed in place, and when no branch or switch case matches it keeps the value it already had.
 */
using System.Collections.Generic;
using System.Linq;
using Ifc.Base.IfcClasses;
using Integration.IFCImport.Systems.ImportConfiguration;
using Integration.IFCImport.Systems.Model;
using Integration.Ifc;

namespace Integration.IFCImport.Systems.ClassificationSuggestions
{
    internal class SetSystemClassificationSuggestionServiceTfm_3451_2009 : ClassificationSuggestionServiceCommon, ISetSystemClassificationSuggestionService
    {
        /// <summary>
        /// Branch order decides the result: an object that passes several tests gets the code of
        /// the earliest one. Reordering the branches therefore changes suggestions.
        /// </summary>
        public void SetSystemClassificationSuggestion(ClassificationSuggestion res, IfcTypeObject ifcType, IfcObject ifcInstance, TdbImportComponentConfiguration importConfiguration, SystemAndComponentBuilder logger)
        {
            // Lamps and light fixtures are recognised only through the type and never through the
            // instance.
            if (ifcType is IfcLampType || ifcType is IfcLightFixtureType)//442
            {
                res.SystemClassificationSuggestion = "442";
            }
            else if (ifcInstance is IfcBeam || ifcType is IfcBeamType)//223
            {
                res.SystemClassificationSuggestion = "223";
            }
            else if (ifcType is IfcColumnType || ifcInstance is IfcColumn)//222
            {
                res.SystemClassificationSuggestion = "222";
            }
            else if (ifcInstance is IfcCurtainWall)//233, 243
            {
                // Null is passed for the type, so only the instance is offered as the property
                // source. True gives 233, anything else gives 243.
                var instanceBasedOnConfig = GetTypeOrInstanceBasedOnConfig(null, ifcInstance, "Pset_CurtainWallCommon.IsExternal", importConfiguration, logger);
                res.SystemClassificationSuggestion = instanceBasedOnConfig.GetExPropertyBoolValue("Pset_CurtainWallCommon.IsExternal") ? "233" : "243";
            }
            else if (ifcInstance is IfcDoor || ifcType is IfcDoorStyle)//234, 244
            {
                var instanceBasedonConfig = GetTypeOrInstanceBasedOnConfig(ifcType, ifcInstance, "Pset_DoorCommon.IsExternal", importConfiguration, logger);
                // A door counts as external if the property is true or if the chosen object's
                // upper-cased name contains YTTER. For example, a door named "d-ytter-01" becomes
                // "D-YTTER-01" and gets 234 even when the property is false.
                res.SystemClassificationSuggestion = instanceBasedonConfig.GetExPropertyBoolValue("Pset_DoorCommon.IsExternal") || instanceBasedonConfig.Name.ToString().ToUpper().Contains("YTTER") ? "234" : "244";
            }
            else if (ifcInstance is IfcSlab || ifcType is IfcSlabType)//251
            {
                // The returned object is compared with ifcInstance to learn which side was chosen,
                // and PredefinedType is then read from that side. The chosen side must be an
                // IfcSlab or an IfcSlabType for the as-cast to give an object.
                var predefinedTypeValue = GetTypeOrInstanceBasedOnConfig(ifcType, ifcInstance, "PredefinedType", importConfiguration, logger) == ifcInstance ? (ifcInstance as IfcSlab).PredefinedType : (ifcType as IfcSlabType).PredefinedType;
                // A null predefined type, or any value other than the four listed, leaves the
                // suggestion unchanged.
                if (predefinedTypeValue != null)
                {
                    switch (predefinedTypeValue.Value)
                    {
                        case IfcSlabTypeEnum.FLOOR:
                            res.SystemClassificationSuggestion = "251";
                            break;
                        case IfcSlabTypeEnum.ROOF:
                            res.SystemClassificationSuggestion = "261";
                            break;
                        case IfcSlabTypeEnum.LANDING:
                            res.SystemClassificationSuggestion = "281";
                            break;
                        case IfcSlabTypeEnum.BASESLAB:
                            res.SystemClassificationSuggestion = "252";
                            break;
                    }

                }
            }
            else if (ifcInstance is IfcWall || ifcType is IfcWallType || ifcInstance is IfcWallStandardCase)
            {
                // Both wall properties are requested in one call. The two flags pick one of four
                // codes: external and load-bearing gives 231, external only gives 232, internal
                // load-bearing gives 241, and anything else gives 242.
                var ifcObject = GetTypeOrInstanceBasedOnConfig(ifcType, ifcInstance, new List<string>{"Pset_WallCommon.IsExternal", "Pset_WallCommon.LoadBearing"}, importConfiguration, logger);
                if (ifcObject.GetExPropertyBoolValue("Pset_WallCommon.IsExternal"))
                {
                    res.SystemClassificationSuggestion = ifcObject.GetExPropertyBoolValue("Pset_WallCommon.LoadBearing") ? "231" : "232";
                }
                else
                {
                    res.SystemClassificationSuggestion = ifcObject.GetExPropertyBoolValue("Pset_WallCommon.LoadBearing") ? "241" : "242";
                }
            }
            else if (ifcInstance is IfcWindow || ifcType is IfcWindowStyle)//234, 244
            {
                // Windows share the door codes 234 and 244, but unlike doors they decide only by
                // the IsExternal property and not by name.
                var ifcObject = GetTypeOrInstanceBasedOnConfig(ifcType, ifcInstance, "Pset_WindowCommon.IsExternal", importConfiguration, logger);
                res.SystemClassificationSuggestion = ifcObject.GetExPropertyBoolValue("Pset_WindowCommon.IsExternal") ? "234" : "244";
            }
            else if (ifcInstance is IfcStair)//281
            {
                // As with curtain walls, no type is passed. Here the external case gives 282 and
                // the internal case gives 281, which is the code a LANDING slab also gets.
                var ifcObject = GetTypeOrInstanceBasedOnConfig(null, ifcInstance, "Pset_StairCommon.IsExternal", importConfiguration, logger);
                res.SystemClassificationSuggestion = ifcObject.GetExPropertyBoolValue("Pset_StairCommon.IsExternal") ? "282" : "281";                
            }
            else if (ifcInstance is IfcFooting) //216
            {
                res.SystemClassificationSuggestion = "216";
            }
            else if (ifcType is IfcFurnitureType || ifcType is IfcFurnishingElementType || ifcInstance is IfcFurnishingElement) //27
            {
                var rootObject = GetTypeOrInstanceBasedOnConfig(ifcType, ifcInstance, "Name", importConfiguration, logger);
                // A null name becomes an empty string, so no keyword can match and only the
                // property-set tests below can set a code.
                var ifcObject = rootObject.Name != null ? rootObject.Name.ToString().ToLower() : string.Empty;

                // The keyword tests run in order on the lower-cased name, so the first match wins.
                // For example, "Kitchen Oven" becomes "kitchen oven" and gets 272, not 273. Every
                // test is a substring search.
                if (ifcObject.Contains("fire") || ifcObject.Contains("oven"))
                {
                    res.SystemClassificationSuggestion = "272";
                }
                else if (ifcObject.Contains("kitchen"))
                {
                    res.SystemClassificationSuggestion = "273";
                }
                else if (ifcObject.Contains("bath")
                    || ifcObject.Contains("bathroom")
                    || ifcObject.Contains("toilet")
                    || ifcObject.Contains("wc")
                    || ifcObject.Contains("hcwc")
                    || ifcObject.Contains("shower")
                    || ifcObject.Contains("toalett")
                    || ifcObject.Contains("dusj")
                    || ifcObject.Contains("baderom"))
                {
                    res.SystemClassificationSuggestion = "274";
                }
                else if (rootObject.HasPropertySet("Pset_FurnitureTypeFileCabinet"))
                {
                    res.SystemClassificationSuggestion = "275";
                }
                else if (rootObject.HasPropertySet("Pset_FurnitureTypeChair") ||
                         rootObject.HasPropertySet("Pset_FurnitureTypeDesk") ||
                         rootObject.HasPropertySet("Pset_FurnitureTypeTable"))
                {
                    res.SystemClassificationSuggestion = "276";
                }
                else if (ifcObject.Contains("sign") || ifcObject.Contains("skilt"))
                {
                    res.SystemClassificationSuggestion = "277";
                }
                else
                {
                    // Any furnishing not caught above ends here, including one with no name and
                    // none of the listed property sets.
                    res.SystemClassificationSuggestion = "279";
                }
            }
            else if (ifcType is IfcSanitaryTerminalType) //31
            {
                res.SystemClassificationSuggestion = "310";
            }
            else if (ifcType is IfcTransportElementType)
            {
                // PredefinedType is read straight from the type, without the configuration lookup.
                // Values other than the three listed leave the suggestion unchanged.
                switch ((ifcType as IfcTransportElementType).PredefinedType)
                {
                    case IfcTransportElementTypeEnum.ELEVATOR:
                        res.SystemClassificationSuggestion = "621";
                        break;
                    case IfcTransportElementTypeEnum.ESCALATOR:
                        res.SystemClassificationSuggestion = "622";
                        break;
                    case IfcTransportElementTypeEnum.MOVINGWALKWAY:
                        res.SystemClassificationSuggestion = "623";
                        break;
                }
            }
            else if (ifcInstance is IfcCovering || ifcType is IfcCoveringType)
            {
                // This uses the same instance-or-type choice as the slab branch. Only CEILING and
                // FLOORING set a code, so other covering kinds keep the previous suggestion.
                var predefinedTypeValue = GetTypeOrInstanceBasedOnConfig(ifcType, ifcInstance, "PredefinedType", importConfiguration, logger) == ifcInstance ? (ifcInstance as IfcCovering).PredefinedType : (ifcType as IfcCoveringType).PredefinedType;
                if (predefinedTypeValue != null)
                {
                    switch (predefinedTypeValue.Value)
                    {
                        case IfcCoveringTypeEnum.CEILING:
                            res.SystemClassificationSuggestion = "257";
                            break;
                        case IfcCoveringTypeEnum.FLOORING:
                            res.SystemClassificationSuggestion = "255";
                            break;
                    }
                }
            }
            else if (ifcInstance is IfcRoof)
            {
                // This is the same code that a slab with predefined type ROOF receives.
                res.SystemClassificationSuggestion = "261";
            }


        }
    }

}
