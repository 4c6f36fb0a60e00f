/*
 * Holds the equipment list types chosen for a report, either as objects from a dialog or as stored
 * text. It turns them into a label and a report option under a fixed key. The command id passed to
 * the base is also fixed, and both getters check the text form before the objects.
 */
using System.Collections.Generic;
using System.Linq;
using Domain;
using Infrastructure.Extensions;
using Languages;

namespace Desktop.Reports.ButtonValues
{
    public class EquipmentListTypeButtonValue : ButtonValue
    {
        public IEnumerable<EquipmentListType> EquipmentListTypes { get; private set; }

        public string EquipmentListTypesAsString { get; private set; }

        public override string Key => "equipment-list-selection";

        /// <summary>
        /// Text shows the LANG_SELECTED string instead of its content; objects show their Names
        /// joined by ", ".
        /// </summary>
        public override string Label
        {
            get
            {
                if (EquipmentListTypesAsString.IsNullOrEmpty() == false)
                    return Language.GetLang("LANG_SELECTED");

                if (EquipmentListTypes.IsNullOrEmpty() == false)
                    return string.Join(", ", EquipmentListTypes.Select(elt => elt.Name));

                return string.Empty;
            }
        }

        /// <summary>
        /// Ids are joined without spaces, so Ids 3 and 7 give "3,7". A stored string is passed
        /// through unchanged.
        /// </summary>
        public override string ReportOptionValue
        {
            get
            {
                if (EquipmentListTypesAsString.IsNullOrEmpty() == false)
                    return EquipmentListTypesAsString;

                if (EquipmentListTypes.IsNullOrEmpty() == false)
                    return string.Join(",", EquipmentListTypes.Select(elt => elt.Id.ToString()));

                return string.Empty;
            }
        }

        public override bool IsEmpty => EquipmentListTypesAsString.IsNullOrEmpty() && EquipmentListTypes.IsNullOrEmpty();

        private EquipmentListTypeButtonValue(IEnumerable<EquipmentListType> equipmentListTypes, string equipmentListTypesAsString)
            : base("ChooseEquipmentList")
        {
            this.EquipmentListTypes = equipmentListTypes;
            this.EquipmentListTypesAsString = equipmentListTypesAsString;
        }

        public static EquipmentListTypeButtonValue FromDialogSelection(
            IEnumerable<EquipmentListType> equipmentListTypes)
        {
            return new EquipmentListTypeButtonValue(equipmentListTypes, null);
        }

        public static EquipmentListTypeButtonValue FromStringValue(string equipmentListTypesAsString)
        {
            return new EquipmentListTypeButtonValue(null, equipmentListTypesAsString);
        }

        /// <summary>
        /// Drops the objects so the given text alone drives Label, ReportOptionValue and IsEmpty.
        /// </summary>
        public override void SetTextValue(string textValue)
        {
            this.EquipmentListTypes = null;
            this.EquipmentListTypesAsString = textValue;
        }
    }
}
