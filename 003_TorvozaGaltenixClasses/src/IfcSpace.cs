/*
 * IfcSpace ties one IFC space, whose attributes IfcRoot loads as strings, to a Room object of the
 * application. The Spaces property of v creates these spaces and sets Room when a matching room is
 * found. With a Room attached, GetProperty reads the room's own instance variables. Without one,
 * it converts the stored strings to the type the room variable would have, using a throwaway Room
 * as a template. Save pushes the stored values into the Room and its measurements, guided by the
 * project's IFC configuration entries for IfcSpace.
 */
using Library;
using Torvoza.Galtenix.Classes;
namespace Torvoza.Galtenix.Classes
{
    using System;
    using Vulcan;
    using Functions = VulcanRTFuncs.Functions;
    using Usual = Vulcan.__Usual;
    using Array = Vulcan.__Array;
    using Symbol = Vulcan.__Symbol;

    public class IfcSpace : IfcSpatialStructureElement
    {
        /// <summary>
        /// This stays empty until it is assigned through Room, and most members fall back to empty
        /// results while it is empty.
        /// </summary>
        protected Room oRoom;

        /// <summary>
        /// The GUID starts empty and is set later by LoadAttribute when a GlobalID column is read.
        /// </summary>
        public IfcSpace(int nID, int nParentID, Project oProject)
            :base(nID, "", nParentID, "", "", "", oProject)
        {
             
        }

        /// <summary>
        /// This copies the stored strings into the attached Room's variables and measurements,
        /// returning false when no Room is attached and true otherwise. With lOnlyUpdateAttributes
        /// true, only configuration attributes flagged CanUpdateDatabase are applied; with it
        /// false, every core and measurement attribute is applied.
        /// </summary>
        virtual public bool _Save(bool lOnlyUpdateAttributes)
        {
            bool result;
            Vo.Library.IfcConfiguration oConfig = this.oProject.EDM.Configuration;
            Vo.Library.IfcConfigurationAttribute oConfigAttribute;
            Array aConfigAttributes;
            uint nConfigAttributes;
            uint i;
            Symbol sProperty;
            string cType = "";
            uint nProperty;
            Array aMeasurement = new Array();
            uint nMeasurements;
            uint j;

            if (!Functions.Empty(__Usual.op_Implicit(this.oRoom)))
            {
                // Configuration attributes come back as a 1-based VO array, hence the -1 on each
                // element access.
                aConfigAttributes = oConfig.GetAttributesByType("IfcSpace");
                nConfigAttributes = Functions.ALen(aConfigAttributes);
                i = 1;
                while (i <= nConfigAttributes)
                {
                    oConfigAttribute = (Vo.Library.IfcConfigurationAttribute)Usual.ToObject(aConfigAttributes.__GetElement((int)i - 1));
                    // Core attributes map onto a Room instance variable with the same lower-cased
                    // name.
                    if (Functions.Lower(oConfigAttribute.AttributeType) == "core" && (oConfigAttribute.CanUpdateDatabase || !lOnlyUpdateAttributes))
                    {
                        sProperty = Functions.String2Symbol(Functions.Lower(oConfigAttribute.AttributeName));
                        // Attributes the Room cannot both read and write are skipped. i must be
                        // advanced here because continue bypasses the increment at the bottom of
                        // the loop.
                        if (!Functions.IsAssign(this.oRoom, (string)sProperty) || !Functions.IsAccess(this.oRoom, (string)sProperty)) {++i; continue;}
                        // A result of 0 means the space stored no value for this attribute, so the
                        // Room variable keeps its current value.
                        nProperty = (uint)Functions.AScanExact(this.aProperties, Functions.Lower(oConfigAttribute.AttributeName));
                        if (nProperty != 0)
                        {
                            // The type of the Room's current value decides the conversion: strings
                            // are copied, numbers go through FromDBToFloat and logicals through
                            // FromDBToLogic. Values of any other type are left unchanged.
                            cType = Functions.ValType(Functions.IVarGet(this.oRoom, (string)sProperty));
                            if (cType == "C")
                            {
                                Functions.IVarPut(this.oRoom, (string)sProperty, this.aValues.__GetElement((int)nProperty - 1));
                            }
                            else
                            {
                                if (cType == "N")
                                {
                                    Functions.IVarPut(this.oRoom, (string)sProperty, global::Library.Functions.FromDBToFloat(this.aValues.__GetElement((int)nProperty - 1)));
                                }
                                else
                                {
                                    if (cType == "L")
                                    {
                                        Functions.IVarPut(this.oRoom, (string)sProperty, global::Library.Functions.FromDBToLogic(this.aValues.__GetElement((int)nProperty - 1)));
                                    }
                                }
                            }
                        }
                    }
                    else
                    {
                        // Measurement attributes update the Room's measurement objects instead of
                        // an instance variable.
                        if (Functions.Lower(oConfigAttribute.AttributeType) == "measurment" && (oConfigAttribute.CanUpdateDatabase || !lOnlyUpdateAttributes))
                        {
                            nProperty = (uint)Functions.AScanExact(this.aProperties, Functions.Lower(oConfigAttribute.AttributeName));
                            if (nProperty != 0)
                            {
                                // The Room's measurement array is fetched once, on the first
                                // measurement attribute that has a stored value, and reused for
                                // the rest of the loop.
                                if (Functions.Empty(aMeasurement))
                                {
                                    aMeasurement = this.oRoom.Measurements;
                                }
                                nMeasurements = Functions.ALen(aMeasurement);
                                j = 1;
                                while (j <= nMeasurements)
                                {
                                    Roommeasurement oMeasurement = (Roommeasurement)Usual.ToObject(aMeasurement.__GetElement((int)j - 1));
                                    // Every measurement whose name matches, ignoring case,
                                    // receives the numeric value of the stored string and is saved
                                    // at once, even though the Room itself is not saved here.
                                    if (Functions.Lower(oMeasurement.Name) == Functions.Lower(oConfigAttribute.AttributeName))
                                    {
                                        oMeasurement.Value = (Vulcan.__VOFloat)Functions.Val((string)this.aValues.__GetElement((int)nProperty - 1));
                                        oMeasurement.Save();
                                    }
                                    ++j;
                                }
                            }
                        }
                    }
                    ++i;
                }
                result = true;
            }
            else
            {
                result = false;
            }
             
            return result;
        }

        /// <summary>
        /// Setting Room does not set the Room's IfcSpace back link; Spaces in v sets both sides.
        /// </summary>
        virtual public Room Room
        {
            get
            {
                Room result = oRoom;
                 
                return result;
            }
            set
            {
                this.oRoom = value;
                 

            }
        }

        virtual public Roommeasurement GetMeasurement(int nType)
        {
            return null;
        }

        /// <summary>
        /// With a Room attached, readable variables come straight from it. A name the Room cannot
        /// read falls through to the empty string at the end.
        /// </summary>
        public override Usual GetProperty(Symbol sSym)
        {
            Usual result;
            int nProperty;
            Room oRoomHelper;
            string cType = "";

            if (!Functions.Empty(__Usual.op_Implicit(this.oRoom)))
            {
                if (Functions.IsAccess(this.oRoom, (string)sSym))
                {
                    result = Functions.IVarGet(this.oRoom, (string)sSym);
                    return result;
                }
            }
            else
            {
                // Without a Room, a blank Room is created only to learn which variables exist and
                // their value types. For example, a numeric variable with the stored string "12.5"
                // yields the number 12.5 through Val.
                oRoomHelper = new Room(0, oProject, null, false);
                if (!Functions.IsAccess(oRoomHelper, (string)sSym))
                {
                    result = Usual._NIL;
                    return result;
                }
                cType = Functions.ValType(Functions.IVarGet(oRoomHelper, (string)sSym));
                nProperty = (int)Functions.AScanExact(this.aProperties, Functions.Lower(Functions.Symbol2String(sSym)));
                if (nProperty > 0)
                {
                    if (cType == "C")
                    {
                        result = this.aValues.__GetElement(nProperty - 1);
                        return result;
                    }
                    if (cType == "N")
                    {
                        result = Functions.Val((string)this.aValues.__GetElement(nProperty - 1));
                        return result;
                    }
                    if (cType == "L")
                    {
                        result = global::Library.Functions.FromDBToLogic(this.aValues.__GetElement(nProperty - 1));
                        return result;
                    }
                }
                else
                {
                    // A variable the Room knows but the space never stored gets a default for its
                    // type: an empty string, 0 or false.
                    if (cType == "C")
                    {
                        result = "";
                        return result;
                    }
                    if (cType == "N")
                    {
                        result = 0;
                        return result;
                    }
                    if (cType == "L")
                    {
                        result = false;
                        return result;
                    }
                }
            }
            // This is reached for a Room variable of any other type, or when an attached Room
            // lacks the variable.
            result = "";
             
            return result;
        }

        virtual public string GetRoomDescription(string cType)
        {
            return "";
        }

        /// <summary>
        /// Both text properties delegate to the Room and return an empty string when none is
        /// attached.
        /// </summary>
        virtual public string RFPTypeText
        {
            get
            {
                string result;
                if (!Functions.Empty(__Usual.op_Implicit(this.oRoom)))
                {

                    result = this.oRoom.RFPTypeText;


                    return result;
                }

                result = "";


                return result;
            }
        }

        virtual public string RoomSurfaceTreatmentTypeText
        {
            get
            {
                string result;
                if (!Functions.Empty(__Usual.op_Implicit(this.oRoom)))
                {

                    result = this.oRoom.RoomSurfaceTreatmentTypeText;


                    return result;
                }

                result = "";


                return result;
            }
        }

        /// <summary>
        /// The normal save applies only the attributes flagged as able to update the database.
        /// </summary>
        public override bool Save()
        {
            bool result = this._Save(true);
             
            return result;
        }
    }
}
