/*
 * Suggests classification codes for an IFC type object, an element instance or both, by running a
 * fixed sequence of runtime type tests. Some tests refine the choice by the enum PredefinedType,
 * by text in Name or ApplicableOccurrence, or by property-set values. Tests run top to bottom and
 * the first branch that returns decides the result, so order matters where an object could match
 * more than one test. A branch that leaves its switch without returning lets evaluation continue
 * to the later tests. The covering, sanitary-terminal and waste-terminal branches can return null
 * themselves, which ends the search. The import configuration and builder are passed only to the
 * inherited GetTypeOrInstanceBasedOnConfig, for doors, slabs and coverings.
 */
using System;
using System.Collections.Generic;
using Integration.Ifc;
using Integration.IFCImport.Systems.ImportConfiguration;
using Integration.IFCImport.Systems.Model;
using Ifc.Base.IfcClasses;

namespace Integration.IFCImport.Systems.ClassificationSuggestions
{
    /// <summary>
    /// This service retrieves the suggested classifications for a given IfcTypeObject and/or IfcObject.
    /// </summary>
    internal class ComponentClassificationSuggestionServiceTfm : ClassificationSuggestionServiceCommon, IComponentClassificationSuggestionService
    {

        /// <summary>
        /// Get the suggested TDB classifications for a given IfcTypeObject and/or IfcObject.
        /// </summary>
        /// <param name="ifcType">An instance of IfcTypeObject, which defines the object to get classifications for.</param>
        /// <param name="ifcInstance">An instance of IfcObject, which defines the object to get classifications for.</param>
        /// <param name="importConfiguration">The import configuration, which defines custom mappings for property read values.</param>
        /// <param name="logger">The logger use for reporting information and warnings about the mapping process.</param>
        /// <returns>
        /// The suggested classification codes, or null if none are found.
        /// </returns>
        public ClassificationSuggestion GetClassificationSuggestion(IfcTypeObject ifcType, IfcObject ifcInstance,
            TdbImportComponentConfiguration importConfiguration, SystemAndComponentBuilder logger)
        {
            // Start by checking domain specific naming conventions used in a few buildings
            if (ifcType is IfcAlarmType)
            {
                // Name is optional on the type, so a missing name becomes an empty string, which
                // matches none of the substring tests below and leads to the five-code fallback.
                // Upper-casing with the current culture makes the tests case-insensitive, so
                // "Manuell" becomes "MANUELL".
                var typeName = ifcType.Name != null ? ifcType.Name.ToString().ToUpper() : string.Empty;
                // This test runs before the others, so a name containing both "MANUELL" and "RØYK"
                // yields only "XS".
                if (typeName.Contains("MANUELL"))
                {
                    return new ClassificationSuggestion("XS");
                }
                if (typeName.Contains("RØYK") || typeName.Contains("GASS"))
                {
                    return new ClassificationSuggestion("RY");
                }
                // An alarm type whose name matches neither test still returns here, so alarm types
                // never reach the later tests.
                return new ClassificationSuggestion("RY", "XS", "RZ", "RB", "XH");
            }

            // Cable Carrier Fitting
            if (ifcType is IfcCableCarrierFittingType)
            {
                // Every cable carrier fitting type gets the same three candidates, whatever its
                // PredefinedType.
                return new ClassificationSuggestion("CR", "KK", "KR");
            }

            // Cable Carrier Segment
            if (ifcType is IfcCableCarrierSegmentType)
            {
                // Only three predefined values return. Any other value leaves the switch without a
                // result and the method continues, so a match can then come only from a later test
                // on ifcInstance.
                switch ((ifcType as IfcCableCarrierSegmentType).PredefinedType )
                {
                    case IfcCableCarrierSegmentTypeEnum.CABLETRAYSEGMENT:        // Hyllestativ
                        return new ClassificationSuggestion("CR");
                    case IfcCableCarrierSegmentTypeEnum.CABLETROUGHSEGMENT:
                        return new ClassificationSuggestion("KK");
                    case IfcCableCarrierSegmentTypeEnum.LADDERSEGMENT:
                        return new ClassificationSuggestion("KR");                      // ?
                }
            }

            // Cable Segment
            if (ifcType is IfcCableSegmentType)
            {
                // Every cable segment type gets the same three candidates, whatever its
                // PredefinedType.
                return new ClassificationSuggestion("KV", "KW", "KX");
            }

            //Electric Appliance
            if (ifcType is IfcElectricApplianceType)
            {
                IfcElectricApplianceType electricAppliance = ifcType as IfcElectricApplianceType;
                // Each named case returns a single code. USERDEFINED and any value not listed
                // share the default branch below.
                switch (electricAppliance.PredefinedType)
                {
                    case IfcElectricApplianceTypeEnum.DISHWASHER:
                        return new ClassificationSuggestion("OD");                     // ?
                    case IfcElectricApplianceTypeEnum.ELECTRICCOOKER:
                        return new ClassificationSuggestion("LH");                     // ?
                    case IfcElectricApplianceTypeEnum.FREESTANDINGFAN:
                        return new ClassificationSuggestion("GV");                     // ?
                    case IfcElectricApplianceTypeEnum.FREEZER:
                        return new ClassificationSuggestion("GA");                     // ?
                    case IfcElectricApplianceTypeEnum.FRIDGEFREEZER:
                        return new ClassificationSuggestion("LH");                     // ?                      
                    case IfcElectricApplianceTypeEnum.LAUNDRYDRYER:
                        return new ClassificationSuggestion("GF");                     // ?
                    case IfcElectricApplianceTypeEnum.MICROWAVE:
                        return new ClassificationSuggestion("GK");                     // ?
                    case IfcElectricApplianceTypeEnum.PHOTOCOPIER:
                        return new ClassificationSuggestion("LH");                     // RIG?
                    case IfcElectricApplianceTypeEnum.REFRIGERATOR:
                        return new ClassificationSuggestion("GM");                     // ?
                    case IfcElectricApplianceTypeEnum.TUMBLEDRYER:
                        return new ClassificationSuggestion("UJ");                     // ?
                    case IfcElectricApplianceTypeEnum.TV:
                        return new ClassificationSuggestion("OT");                     // RIG?, RIGT?
                    case IfcElectricApplianceTypeEnum.VACUUMCLEANER:
                        return new ClassificationSuggestion("GV");                     // ?
                    case IfcElectricApplianceTypeEnum.WASHINGMACHINE:
                        return new ClassificationSuggestion("LH");                     // ?
                    case IfcElectricApplianceTypeEnum.WATERHEATER:
                        return new ClassificationSuggestion("GK");                     // ?
                    case IfcElectricApplianceTypeEnum.WINECOOLER:
                        return new ClassificationSuggestion("LH");                     // ?
                    case IfcElectricApplianceTypeEnum.USERDEFINED:
                    default:
                        // The name test is the only way a user-defined or unlisted appliance gets
                        // a suggestion here. If it fails, break lets the method continue to the
                        // later tests.
                        if (electricAppliance.Name.ToString().ToUpper().Contains("HØYTTALER"))
                        {
                            return new ClassificationSuggestion("UH");
                        }
                        break;
                }
            }

            // Electric Flow Storage Device
            if (ifcType is IfcElectricFlowStorageDeviceType)
            {
                return new ClassificationSuggestion("NB");
            }

            // Electric Heater
            if (ifcType is IfcElectricHeaterType)
            {
                return new ClassificationSuggestion("LH");
            }

            // Electric Motor
            if (ifcType is IfcElectricMotorType)
            {
                return new ClassificationSuggestion("XM");
            }

            //Junction Box
            if (ifcType is IfcJunctionBoxType)
            {
                return new ClassificationSuggestion("UX");                  // ?
            }

            //IfcLamp
            if (ifcType is IfcLampType)
            {
                return new ClassificationSuggestion("UP");
            }

            //IfcLightFixture
            if (ifcType is IfcLightFixtureType)
            {
                // Lamps and light fixtures share the same single code.
                return new ClassificationSuggestion("UP");
            }
            
            if (ifcType is IfcOutletType)
            {
                IfcOutletType outletType = ifcType as IfcOutletType;
                // Power, data and telephone outlets return codes. Audiovisual and communications
                // outlets break without a result, as does any unlisted predefined value, so those
                // outlets continue down the chain.
                switch (outletType.PredefinedType)
                {
                    case IfcOutletTypeEnum.AUDIOVISUALOUTLET:
                    case IfcOutletTypeEnum.COMMUNICATIONSOUTLET:
                        break;
                    case IfcOutletTypeEnum.POWEROUTLET:
                        return new ClassificationSuggestion("UR", "UY");
                    case IfcOutletTypeEnum.DATAOUTLET:
                        return new ClassificationSuggestion("UD", "UT");
                    case IfcOutletTypeEnum.TELEPHONEOUTLET:
                        return new ClassificationSuggestion("UE");
                }
            }

            //Protective Device
            if (ifcType is IfcProtectiveDeviceType)
            {
                IfcProtectiveDeviceType protectiveDevice = ifcType as IfcProtectiveDeviceType;
                // Only RELAY and FUSE produce a suggestion. Every other protective device value,
                // listed or not, falls through to the later tests.
                switch (protectiveDevice.PredefinedType)
                {
                    case IfcProtectiveDeviceTypeEnum.CIRCUITBREAKER:
                    case IfcProtectiveDeviceTypeEnum.EARTHLEAKAGECIRCUITBREAKER:
                    case IfcProtectiveDeviceTypeEnum.FUSEDISCONNECTOR:
                    case IfcProtectiveDeviceTypeEnum.RESIDUALCURRENTCIRCUITBREAKER:
                    case IfcProtectiveDeviceTypeEnum.RESIDUALCURRENTSWITCH:
                    case IfcProtectiveDeviceTypeEnum.VARISTOR:
                        break;                                        // The subgroup exists (QD02, QD03, QD06), but none have IFC-type protection device)
                    case IfcProtectiveDeviceTypeEnum.RELAY:
                        return new ClassificationSuggestion("XQ");
                    case IfcProtectiveDeviceTypeEnum.FUSE:
                        return new ClassificationSuggestion("QE");
                }
            }

            // Switching Device
            if (ifcType is IfcSwitchingDeviceType)
            {
                // Every switching device type gets one code, whatever its predefined value.
                return new ClassificationSuggestion("XS");                 // ?
            }

            // Transformer 
            if (ifcType is IfcTransformerType)
            {
                return new ClassificationSuggestion("XT");
            }

            // Ducts
            if ((ifcType is IfcDuctSegmentType) || (ifcType is IfcDuctFittingType))
            {
                // Duct segments and duct fittings share one code.
                return new ClassificationSuggestion("KK");
            }

            // Duct Silencer
            if (ifcType is IfcDuctSilencerType)
            {
                return new ClassificationSuggestion("QL");
            }

            // Pipes
            if (ifcType is IfcPipeSegmentType)
            {
                // The flexible case and the default both return "KR", so every pipe segment type
                // ends here with the same single code.
                switch ((ifcType as IfcPipeSegmentType).PredefinedType)
                {
                    case IfcPipeSegmentTypeEnum.FLEXIBLESEGMENT:                   // Vibrasjonskompensator
                        return new ClassificationSuggestion("KR");                 // ?
                    default:
                        return new ClassificationSuggestion("KR");
                }
            }
            if (ifcType is IfcPipeFittingType)
            {
                return new ClassificationSuggestion("KR");
            }

            // Air Terminals
            if (ifcType is IfcAirTerminalType)
            {
                IfcAirTerminalType airTerminal = ifcType as IfcAirTerminalType;
                // Name and ApplicableOccurrence are each null-checked before they are read. A
                // match for either extract substring in either field selects "SF". Because this
                // test runs first, text containing both an extract substring and "TILLUFT" yields
                // "SF".
                if ( ( ( airTerminal.Name != null) && 
                            ( airTerminal.Name.ToString().ToUpper().Contains("AVTREKK") || 
                              airTerminal.Name.ToString().ToUpper().Contains("FRALUFT")) ) ||
                     ( (airTerminal.ApplicableOccurrence != null) && 
                            ( airTerminal.ApplicableOccurrence.ToString().ToUpper().Contains("AVTREKK") ||
                              airTerminal.ApplicableOccurrence.ToString().ToUpper().Contains("FRALUFT"))  ) ) 
                {
                    return new ClassificationSuggestion("SF");               // ?
                }
                // No extra parentheses are needed because && binds tighter than ||, so each null
                // check guards only its own field's Contains call.
                if ((airTerminal.Name != null) && airTerminal.Name.ToString().ToUpper().Contains("TILLUFT") ||
                    (airTerminal.ApplicableOccurrence != null) && airTerminal.ApplicableOccurrence.ToString().ToUpper().Contains("TILLUFT"))
                {
                    return new ClassificationSuggestion("ST");                // ?
                }
                // With no recognised substring in either field, both codes are offered.
                return new ClassificationSuggestion("ST", "SF");             // Peker på begge grupperingene?
            }

            // IFC4-instances (Ifc4 Design Transfer View, without Reference View)
            if ((ifcInstance is IfcBeam) || (ifcType is IfcBeamType))
            {
                // From here on, tests also look at ifcInstance, so an element with no type object,
                // or whose type matched nothing above, can still be classified. An is-test on a
                // null reference is false, so a null argument simply skips its half of each test.
                return new ClassificationSuggestion("AB");
            }
            if ((ifcType is IfcColumnType) || (ifcInstance is IfcColumn))
            {
                return new ClassificationSuggestion("AS");
            }
            // Curtain walls are recognised only by instance; there is no type-object test for
            // them.
            if( ifcInstance is IfcCurtainWall)
            {
                return new ClassificationSuggestion("AV");                   // ?
            }
            if ((ifcInstance is IfcDoor) || (ifcType is IfcDoorStyle))
            {
                // Both door properties are named so that the inherited helper, using the import
                // configuration, can choose whether the type or the instance is read. The object
                // it returns is then used for every property and Name read below.
                var objectOrTypeForValueRead = GetTypeOrInstanceBasedOnConfig(ifcType, ifcInstance, new List<string>() { "Pset_DoorCommon.FireRating",
                                                                                                                        "Pset_DoorCommon.IsExternal" }, importConfiguration, logger);

                // Any non-empty fire rating string wins over the external test and gives three
                // candidates.
                if (!string.IsNullOrEmpty(objectOrTypeForValueRead.GetExPropertyStringValue("Pset_DoorCommon.FireRating")))
                {
                    return new ClassificationSuggestion("DB", "DI", "DU");   // ?
                }
                // Reached only without a fire rating. Either the IsExternal flag or a name
                // containing "YTTER" selects the two-code result; otherwise four codes are
                // offered.
                if (objectOrTypeForValueRead.GetExPropertyBoolValue("Pset_DoorCommon.IsExternal") ||
                    (objectOrTypeForValueRead.Name.ToString().ToUpper().Contains("YTTER") ))
                {
                    return new ClassificationSuggestion("DU", "DB");         // ?
                }
                return new ClassificationSuggestion("DI", "DB", "DF", "DU");     // ?
            }
            if ((ifcInstance is IfcPlate) || (ifcType is IfcPlateType))
            {
                // The base-plate test reads the type's PredefinedType only when a type object was
                // passed. A plate matched by instance alone, or any other plate type, gets "AP".
                if ((ifcType != null) && (ifcType as IfcPlateType).PredefinedType == IfcPlateTypeEnum.BASE_PLATE)
                {
                    return new ClassificationSuggestion("AG", "DV");                //?
                }
                return new ClassificationSuggestion("AP");
            }
            if ((ifcInstance is IfcRailing) || (ifcType is IfcRailingType))
            {
                return new ClassificationSuggestion("QM", "VM");                    //?
            }
            if ((ifcInstance is IfcSlab) || (ifcType is IfcSlabType))
            {
                // Here the helper gets a single property name. Its result decides below whether
                // the instance's or the type's PredefinedType is read.
                var typeOrObjectForValueRead = GetTypeOrInstanceBasedOnConfig(ifcType, ifcInstance, "PredefinedType", importConfiguration, logger);

                // This is the default for slabs. It stays unchanged for BASESLAB, ROOF, any
                // unlisted value, or when the helper returns null.
                ClassificationSuggestion result = new ClassificationSuggestion("CK", "VD");
                if (typeOrObjectForValueRead != null)
                {
                    // The result is compared to ifcInstance by reference. If the helper selected
                    // the instance, the instance's PredefinedType is read; otherwise the type's is
                    // read.
                    var slabType = (typeOrObjectForValueRead == ifcInstance) ? (ifcInstance as IfcSlab).PredefinedType : (ifcType as IfcSlabType).PredefinedType;
                    if (slabType != null)
                    {
                        switch ((slabType))
                        {
                            case IfcSlabTypeEnum.FLOOR:
                            case IfcSlabTypeEnum.LANDING:
                                // Floors and landings narrow the pair to "CK" only, by replacing
                                // the code array on the suggestion that was already built.
                                result.ClassificationCodes = new string[] { "CK" };
                                break;
                            case IfcSlabTypeEnum.BASESLAB:
                            case IfcSlabTypeEnum.ROOF:
                                break;
                        }
                    }
                }
                // Every slab returns here, so slabs never reach the later tests.
                return result;
            }
            if ((ifcInstance is IfcWall) || (ifcType is IfcWallType))
            {
                return new ClassificationSuggestion("AV");                      // ?
            }
            if ((ifcInstance is IfcWindow) || (ifcType is IfcWindowStyle))
            {
                return new ClassificationSuggestion("DV");                      // ?
            }
            if (ifcInstance is IfcStair)
            {
                return new ClassificationSuggestion("CT");
            }
            if (ifcInstance is IfcRoof)
            {
                return new ClassificationSuggestion("AK");                       // ?
            }
            if (ifcInstance is IfcFooting)
            {
                return new ClassificationSuggestion("AK");                       // ?
            }

            // At bottom as it's a supertype that inherits furnishing element
            if ((ifcType is IfcFurnitureType) || (ifcType is IfcFurnishingElementType) || (ifcInstance is IfcFurnishingElement))
            {
                // Suggest all standard classifications
                return new ClassificationSuggestion("AK", "FB", "FD", "FH", "FO", "FS", "FT", "FX", "GA",
                        "GB", "GF", "GG", "GH", "GK", "GM", "GO", "GP", "GS", "GV", "GX", "HB", "IK", "IS", "QZ", "UP",
                        "VS", "XM", "NW", "NX", "NY", "NM");
            }

            // Coverings are tested after furnishing. A covering always ends the search: it returns
            // null when its predefined value is not one of the five listed, or when no value could
            // be read.
            if ((ifcInstance is IfcCovering) || (ifcType is IfcCoveringType))
            {
                var typeOrObjectForValueRead = GetTypeOrInstanceBasedOnConfig(ifcType, ifcInstance, "PredefinedType", importConfiguration, logger);
                // The null-conditional casts give a null enum value when the selected side is null
                // or is not of the expected covering class. The null check below handles that
                // case.
                var coveringType = (typeOrObjectForValueRead == ifcInstance) ? (ifcInstance as IfcCovering)?.PredefinedType : (ifcType as IfcCoveringType)?.PredefinedType;
                if (coveringType != null)
                {
                    switch ((coveringType))
                    {
                        case IfcCoveringTypeEnum.FLOORING:
                            return new ClassificationSuggestion("EB", "LD", "LH");
                        case IfcCoveringTypeEnum.CLADDING:
                            return new ClassificationSuggestion("AP", "EB");                            // (Yttervegg, fasadekledning?)
                        case IfcCoveringTypeEnum.SIDING:
                            return new ClassificationSuggestion("BB", "MM");
                        case IfcCoveringTypeEnum.MOLDING:
                            return new ClassificationSuggestion("EB");
                        case IfcCoveringTypeEnum.CEILING:
                            return new ClassificationSuggestion("BB", "MM");
                            // For the others nothing is suggested
                    }
                }
                return null;
            }
            
            // IFC2X3-instances (IFC2x3 Coordination view 2.0)

            
            // Dampers
            if (ifcType is IfcDamperType)
            {
                // Only gravity dampers get a code. Other damper values fall through to the later
                // tests.
                switch ((ifcType as IfcDamperType).PredefinedType)
                {
                    case IfcDamperTypeEnum.GRAVITYDAMPER:
                        return new ClassificationSuggestion("SR");
                    default:
                        break;               //The subgroup exists (SD01, SD04, SD06), but none have IFC-type damper)
                }
            }

            // Valve
            if (ifcType is IfcValveType)
            {
                return new ClassificationSuggestion("SA", "SB", "SV", "SM");
            }

            // Space Heaters
            if (ifcType is IfcSpaceHeaterType)
            {
                return new ClassificationSuggestion("LH");
            }

            // Heat excahnger
            if (ifcType is IfcHeatExchangerType)
            {
                return new ClassificationSuggestion("LV");
            }

            // Chillers
            if (ifcType is IfcChillerType)
            {
                return new ClassificationSuggestion("LK");
            }

            // Tanks
            if (ifcType is IfcTankType)
            {
                // Pressure vessels and expansion tanks share one code. Every other value, listed
                // or not, takes the three-code default.
                switch ((ifcType as IfcTankType).PredefinedType)
                {
                    case IfcTankTypeEnum.PRESSUREVESSEL:
                    case IfcTankTypeEnum.EXPANSIONTANK:
                        return new ClassificationSuggestion("NT");
                    case IfcTankTypeEnum.COLDWATERSTORAGE:
                    case IfcTankTypeEnum.DRAINBOWL:
                    default:                                              // RECEIVING
                        return new ClassificationSuggestion("NT", "NU", "NO");              // ?
                }
            }

            // Pumps
            if (ifcType is IfcPumpType)
            {
                return new ClassificationSuggestion("JP", "JQ");                    // Planlagt 2 og 3, men foreløpig tgs i 6 (JV)
            }

            // Unitary Equipment
            if (ifcType is IfcUnitaryEquipmentType)
            {
                // Only SPLITSYSTEM and ROOFTOPUNIT return. Any other value breaks and continues to
                // the later tests.
                switch ((ifcType as IfcUnitaryEquipmentType).PredefinedType)
                {
                    case IfcUnitaryEquipmentTypeEnum.SPLITSYSTEM:
                        return new ClassificationSuggestion("IV");
                    case IfcUnitaryEquipmentTypeEnum.ROOFTOPUNIT:
                        return new ClassificationSuggestion("IK");
                    default:
                        break;
                }
            }

            // Sanitary Terminals
            if (ifcType is IfcSanitaryTerminalType)
            {
           
                // Each listed value returns its code directly. WCSEAT and USERDEFINED share the
                // broad six-code list.
                switch ((ifcType as IfcSanitaryTerminalType).PredefinedType)
                {
                    case IfcSanitaryTerminalTypeEnum.BATH:
                        return new ClassificationSuggestion("NM");
                    case IfcSanitaryTerminalTypeEnum.BIDET:
                        return new ClassificationSuggestion("NM");                 // hører til i Bath-gruppen
                    case IfcSanitaryTerminalTypeEnum.INDIVIDUALCIDET:
                        return new ClassificationSuggestion("NU");                       // "Utslagsvask"?
                    case IfcSanitaryTerminalTypeEnum.CISTERN:
                        return new ClassificationSuggestion("FI");
                    case IfcSanitaryTerminalTypeEnum.SHOWER:
                        return new ClassificationSuggestion("NY");
                    case IfcSanitaryTerminalTypeEnum.SANITARYFOUNTAIN:
                        return new ClassificationSuggestion("NY");                       // Drikkefontene?
                    case IfcSanitaryTerminalTypeEnum.SINK:
                        return new ClassificationSuggestion("NX");
                    case IfcSanitaryTerminalTypeEnum.TOILETPAN:
                        return new ClassificationSuggestion("NX");
                    case IfcSanitaryTerminalTypeEnum.URINAL:
                        return new ClassificationSuggestion("NY");
                    case IfcSanitaryTerminalTypeEnum.WASHHANDBASIN:
                        return new ClassificationSuggestion("NX", "FO");            // Vask i denne felles gruppen (FO), er egen felles gruppe for Tilbehør (NX) og beslag (NY)?
                    case IfcSanitaryTerminalTypeEnum.WCSEAT:
                    case IfcSanitaryTerminalTypeEnum.USERDEFINED:
                        return new ClassificationSuggestion("NM", "NU", "NY", "FI", "FO", "NX");
                }
                // Any sanitary value not named in the switch returns null here, which ends the
                // search instead of falling through.
                return null;
            }

            // Waste terminals
            if ( ifcType is IfcWasteTerminalType)
            {
                IfcWasteTerminalType ifcTerminalType = ifcType as IfcWasteTerminalType;
                // The suggestion starts as null, so unlisted values and the four values that are
                // explicitly left out return null from this branch.
                ClassificationSuggestion suggestion = null;
                // Four values map to "KN", three to "MO" and FITTING to "KQ". The chosen
                // suggestion is returned once, after the switch.
                switch (ifcTerminalType.PredefinedType)
                {
                    case IfcWasteTerminalTypeEnum.FLOORWASTE:
                        suggestion = new ClassificationSuggestion("KN");
                        break;
                    case IfcWasteTerminalTypeEnum.FLOORTRAP:
                        suggestion = new ClassificationSuggestion("KN");
                        break;
                    case IfcWasteTerminalTypeEnum.FLOORWASTEGRATING:
                        suggestion = new ClassificationSuggestion("KN");                 // Egen gruppe behandles?
                        break;
                    case IfcWasteTerminalTypeEnum.GULLYSUMP:                    // TFM-group?
                        suggestion = new ClassificationSuggestion("KN");
                        break;
                    case IfcWasteTerminalTypeEnum.ROOFDRAIN:                    // TFM-group?
                        suggestion = new ClassificationSuggestion("MO");                 // Egen MO-gruppe finnes
                        break;
                    case IfcWasteTerminalTypeEnum.WASTEDISPOSALUNIT:            // Garbage disposal eller macerator, begge er elapp ("OO")
                        suggestion = new ClassificationSuggestion("MO");                 // Egen MO-gruppe finnes
                        break;
                    case IfcWasteTerminalTypeEnum.WASTETRAP:                    // TFM-group?
                        suggestion = new ClassificationSuggestion("MO");                 // Egen MO-gruppe finnes
                        break;
                    case IfcWasteTerminalTypeEnum.FITTING:                      // "Sluk med avløp gjennom vegg - Monteres i hht fall i tilliggende rør."
                        suggestion = new ClassificationSuggestion("KQ");
                        break;
                    // These are not classified in our tables
                    case IfcWasteTerminalTypeEnum.CLEANINGROAS:
                    case IfcWasteTerminalTypeEnum.SLAGDRAIN:
                    case IfcWasteTerminalTypeEnum.SNOWDRAIN:
                    case IfcWasteTerminalTypeEnum.STORMDRAIN:
                        break;
                }
                // A waste terminal always ends the search here, possibly with null.
                return suggestion;
            }

            // Air Side Equipment
            if (ifcType is IfcFilterType)
            {
                // Air-particle, fuel and user-defined filters return candidate lists. Any other
                // filter value breaks and continues to the later tests.
                switch ((ifcType as IfcFilterType).PredefinedType)
                {
                    case IfcFilterTypeEnum.AIRPARTICLEFILTER:
                        return new ClassificationSuggestion("MF", "MM", "MA");
                    case IfcFilterTypeEnum.FUELFILTER:          // Is connected to Fuel storage and return, but does not match any of our types
                        return new ClassificationSuggestion("MV", "MA", "MG");
                    case IfcFilterTypeEnum.USERDEFINED:
                        return new ClassificationSuggestion("MF", "MM", "MA", "MG", "MB", "MC", "MT", "MU", "MV", "MX");
                    default:
                        break;
                }
            }

            // Fire
            if (ifcType is IfcFireSuppressionTerminalType)
            {
                // The three pipe-like values and any unlisted value break and continue to the
                // remaining tests. Only hydrants and hose reels get "UZ".
                switch ((ifcType as IfcFireSuppressionTerminalType).PredefinedType)
                {
                    case IfcFireSuppressionTerminalTypeEnum.BREECHINGINLET:
                    case IfcFireSuppressionTerminalTypeEnum.DRYPIPED:
                    case IfcFireSuppressionTerminalTypeEnum.WATERISER:
                        break;                                          // Dette er rør eller bygningsdeler (inlet?)
                    case IfcFireSuppressionTerminalTypeEnum.FIREHYDRANT:
                    case IfcFireSuppressionTerminalTypeEnum.HOSEREEL:
                        return new ClassificationSuggestion("UZ");
                    default:
                        break;
                }
            }

            // Flow Meters
            if (ifcType is IfcFlowMeterType)
            {
                // A user-defined meter shares the water-meter code. Any value other than the three
                // listed falls through.
                switch ((ifcType as IfcFlowMeterType).PredefinedType)
                {
                    case IfcFlowMeterTypeEnum.GASMETER:
                        return new ClassificationSuggestion("OE");
                    case IfcFlowMeterTypeEnum.WATERMETER:
                        return new ClassificationSuggestion("RF");
                    case IfcFlowMeterTypeEnum.USERDEFINED:
                        return new ClassificationSuggestion("RF");
                    default:
                        break;
                }
            }

            // Rest of transport config (waste breakdowns?)
            if (ifcType is IfcTransportElementType)
            {
                // Every transport element type gets one code, whatever its predefined value.
                return new ClassificationSuggestion("KH");
            }

            // Reached when no test matched, or when a switch above broke without returning and no
            // later test matched.
            return null;            // No suggestions for this one.     
        }

    }
}
