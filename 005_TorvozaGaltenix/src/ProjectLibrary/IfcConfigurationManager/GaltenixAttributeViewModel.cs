/*
 * Describes attributes of configuration elements such as IFC spaces, elements and Midafen objects,
 * each with a key name, display label, a data type code ("n" or "s"), a read-only flag and a key
 * flag. A static catalogue lists the predefined CORE attributes per ConfigurationElementType. The
 * first constructor looks an attribute up in that catalogue so that known names take their flags,
 * label and data type from there. GetMeasurements builds Measurment attributes from rows in the
 * room_measurement_type table. Equality and hashing use only Name.
 */
using Torvoza.Galtenix.Library;
using Frontend.WPF.ViewModel;
using System;
using System.Collections.Generic;
using System.Linq;

namespace Torvoza.Galtenix.ProjectLibrary.IfcConfigurationManager
{
    using Language = Languages.Language;
    public class GaltenixAttributeViewModel : ViewModelBase, IEquatable<GaltenixAttributeViewModel>
    {
        /// <summary>
        /// Built once, when the class is first used, so each GetLang call runs then and the labels
        /// stay in the language active at that moment. Per type, the fourth argument is the
        /// read-only flag and the fifth the key flag: FullName is read-only; RoomFunctionNumber and
        /// BimId are both read-only and key. Lookups take the first entry whose Attribute matches,
        /// so where a name appears twice in a list, the earlier entry is the one returned.
        /// </summary>
        public static readonly Dictionary<ConfigurationElementType, List<GaltenixAttributeViewModel>> PredefinedAttributes = 
            new Dictionary<ConfigurationElementType, List<GaltenixAttributeViewModel>>
            {
                { ConfigurationElementType.IfcSpace, new List<GaltenixAttributeViewModel>{
                    new GaltenixAttributeViewModel("ActualSQM", Torvoza.Galtenix.Language.Language.GetLang("LANG_ACTUAL_SQM_LONG"), "n"),
                    new GaltenixAttributeViewModel("ArcitectNumber", Torvoza.Galtenix.Language.Language.GetLang("LANG_ACTUAL_ROOMNUMBER"), "s"),
                    new GaltenixAttributeViewModel("Description", Torvoza.Galtenix.Language.Language.GetLang("LANG_ROOM_DESCRIPTION"), "s"),
                    new GaltenixAttributeViewModel("DrawingName", Torvoza.Galtenix.Language.Language.GetLang("LANG_DRAWING_NAME"), "s"),
                    new GaltenixAttributeViewModel("FullName", Torvoza.Galtenix.Language.Language.GetLang("LANG_ROOM_FULL_NAME"), "s", true),
                    new GaltenixAttributeViewModel("Name", Torvoza.Galtenix.Language.Language.GetLang("LANG_ROOMNAME"), "s"),
                    new GaltenixAttributeViewModel("RoomFunctionNumber", Torvoza.Galtenix.Language.Language.GetLang("LANG_ROOM_FUNC_NO"), "s", true, true),
                    new GaltenixAttributeViewModel("TreatmentHeight", Torvoza.Galtenix.Language.Language.GetLang("LANG_TREATMENT_HEIGHT"), "n"),
                    new GaltenixAttributeViewModel("TreatmentCircumference", Torvoza.Galtenix.Language.Language.GetLang("LANG_CIRCUMFERENCE"), "n"),
                }},
                 { ConfigurationElementType.IfcElement, new List<GaltenixAttributeViewModel>{
                    new GaltenixAttributeViewModel("ArticleNumber", Torvoza.Galtenix.Language.Language.GetLang("LANG_ARTICLE_NO_LONG"), "s"),
                    new GaltenixAttributeViewModel("Name", Torvoza.Galtenix.Language.Language.GetLang("LANG_ARTICLE_NAME"), "s"),
                    new GaltenixAttributeViewModel("BimId", Torvoza.Galtenix.Language.Language.GetLang("LANG_BIM_ID"), "s", true, true),
                }},
                { ConfigurationElementType.IfcElementType, new List<GaltenixAttributeViewModel>{
                    new GaltenixAttributeViewModel("ArticleNumber", Torvoza.Galtenix.Language.Language.GetLang("LANG_ARTICLE_NO_LONG"), "s"),
                    new GaltenixAttributeViewModel("Name", Torvoza.Galtenix.Language.Language.GetLang("LANG_ARTICLE_NAME"), "s"),
                    new GaltenixAttributeViewModel("BimId", Torvoza.Galtenix.Language.Language.GetLang("LANG_BIM_ID"), "s", true, true),
                    new GaltenixAttributeViewModel("Price", Torvoza.Galtenix.Language.Language.GetLang("LANG_PRICE"), "n"),
                    new GaltenixAttributeViewModel("Responsibility", Torvoza.Galtenix.Language.Language.GetLang("LANG_RESPONSIBILITY"), "s"),
                    new GaltenixAttributeViewModel("PriceComment", Torvoza.Galtenix.Language.Language.GetLang("LANG_PRICE_COMMENT"), "s"),
                    new GaltenixAttributeViewModel("ArticleNumber", Torvoza.Galtenix.Language.Language.GetLang("LANG_ARTICLE_NO"), "s"),
                    new GaltenixAttributeViewModel("PriceDate", Torvoza.Galtenix.Language.Language.GetLang("LANG_PRICE_DATE"), "s"),
                    new GaltenixAttributeViewModel("PriceReference", Torvoza.Galtenix.Language.Language.GetLang("LANG_REFERENCE"), "s"),
                    new GaltenixAttributeViewModel("NKKNGroup", Torvoza.Galtenix.Language.Language.GetLang("LANG_NKKN"), "s"),
                    new GaltenixAttributeViewModel("BIP", Torvoza.Galtenix.Language.Language.GetLang("LANG_BIP"), "s"),
                    new GaltenixAttributeViewModel("BudgetGroup", Torvoza.Galtenix.Language.Language.GetLang("LANG_BUDGETGROUP"), "s"),
                    new GaltenixAttributeViewModel("Note", Torvoza.Galtenix.Language.Language.GetLang("LANG_NOTE"), "s"),
                    new GaltenixAttributeViewModel("ToBeDrawn", Torvoza.Galtenix.Language.Language.GetLang("LANG_TO_BE_DRAWN"), "s"),
                    new GaltenixAttributeViewModel("NS3420Code", "NS3420Code", "s"),
                    new GaltenixAttributeViewModel("NS3420Version", "NS3420Version", "s"),
                    new GaltenixAttributeViewModel("NS3420Text", "NS3420Text", "s"),
                    new GaltenixAttributeViewModel("NS3420SubText", "NS3420SubText", "s"),
                    new GaltenixAttributeViewModel("NS3420PostNo", "NS3420PostNo", "n"),
                }},
                 { ConfigurationElementType.MidafenSystem, new List<GaltenixAttributeViewModel>{
                    new GaltenixAttributeViewModel("Number", Torvoza.Galtenix.Language.Language.GetLang("LANG_NUMBER"), "s"),
                    new GaltenixAttributeViewModel("Name", Torvoza.Galtenix.Language.Language.GetLang("LANG_NAME"), "s"),
                    new GaltenixAttributeViewModel("Description", Torvoza.Galtenix.Language.Language.GetLang("LANG_DESCRIPTION"), "s"),
                }},
                  { ConfigurationElementType.MidafenComponent, new List<GaltenixAttributeViewModel>{
                    new GaltenixAttributeViewModel("Number", Torvoza.Galtenix.Language.Language.GetLang("LANG_NUMBER"), "s"),
                    new GaltenixAttributeViewModel("Name", Torvoza.Galtenix.Language.Language.GetLang("LANG_NAME"), "s"),
                    new GaltenixAttributeViewModel("Description", Torvoza.Galtenix.Language.Language.GetLang("LANG_DESCRIPTION"), "s"),
                    new GaltenixAttributeViewModel("Manufacturer", Torvoza.Galtenix.Language.Language.GetLang("LANG_MANUFACTURER"), "s"),
                    new GaltenixAttributeViewModel("ProductName", Torvoza.Galtenix.Language.Language.GetLang("LANG_PRODUCT_NAME"), "s"),
                }},
                    { ConfigurationElementType.MidafenComponentType, new List<GaltenixAttributeViewModel>{
                    new GaltenixAttributeViewModel("Number", Torvoza.Galtenix.Language.Language.GetLang("LANG_NUMBER"), "s"),
                    new GaltenixAttributeViewModel("Name", Torvoza.Galtenix.Language.Language.GetLang("LANG_NAME"), "s"),
                    new GaltenixAttributeViewModel("Description", Torvoza.Galtenix.Language.Language.GetLang("LANG_DESCRIPTION"), "s"),
                    new GaltenixAttributeViewModel("Manufacturer", Torvoza.Galtenix.Language.Language.GetLang("LANG_MANUFACTURER"), "s"),
                    new GaltenixAttributeViewModel("ProductName", Torvoza.Galtenix.Language.Language.GetLang("LANG_PRODUCT_NAME"), "s"),
                }},
                    { ConfigurationElementType.MidafenMaintenance, new List<GaltenixAttributeViewModel>{
                    new GaltenixAttributeViewModel("Name", Torvoza.Galtenix.Language.Language.GetLang("LANG_NAME"), "s"),
                    new GaltenixAttributeViewModel("TaskId", Torvoza.Galtenix.Language.Language.GetLang("LANG_MAINTENANCE_ID"), "s"),
                    new GaltenixAttributeViewModel("Description", Torvoza.Galtenix.Language.Language.GetLang("LANG_DESCRIPTION"), "s"),
                    new GaltenixAttributeViewModel("IntervalType", Torvoza.Galtenix.Language.Language.GetLang("LANG_TDB_MAINTENANCE_INTERVAL_TYPE"), "s"),
                    new GaltenixAttributeViewModel("WorkType", Torvoza.Galtenix.Language.Language.GetLang("LANG_TDB_MAINTENANCE_PERSONELL"), "s"),
                }},
        };

        private GaltenixAttributeType type;
        private string attribute;
        private string dataType;

        /// <summary>
        /// Only CORE attributes consult the catalogue; every other type takes its label and data
        /// type from the arguments and is never read-only or a key.
        /// </summary>
        public GaltenixAttributeViewModel(string attribute, GaltenixAttributeType attributeType, string dataType, ConfigurationElementType objectType, string label = "")
        {
            // Type is assigned before Attribute and Name because setting Type to Measurment clears
            // both; the later assignments then hold.
            Type = attributeType;
            Attribute = attribute;

            if (Type == GaltenixAttributeType.CORE)
            {
                // Throws KeyNotFoundException when objectType has no entry in
                // PredefinedAttributes.
                var predefinedAttribute = GetPredefinedAttribute(attribute, objectType);
                if (predefinedAttribute != null)
                {
                    // A catalogue match overrides the passed dataType and label: for example
                    // ("FullName", CORE, "n", IfcSpace) ends with DataType "s", IsReadOnly true
                    // and the catalogue's label.
                    IsReadOnly = predefinedAttribute.IsReadOnly;
                    IsKeyAttribute = predefinedAttribute.IsKeyAttribute;
                    Name = predefinedAttribute.Name;
                    DataType = predefinedAttribute.DataType;
                    return;
                }

                IsReadOnly = false;
                IsKeyAttribute = false;
                // A blank or whitespace label falls back to the attribute key, so ("Foo", CORE,
                // "s", IfcSpace) gets Name "Foo".
                Name = string.IsNullOrWhiteSpace(label) ? attribute : label;
                DataType = dataType;

                return;
            }

            IsReadOnly = false;
            IsKeyAttribute = false;
            Name = string.IsNullOrWhiteSpace(label) ? attribute : label;
            DataType = dataType;
        }

        /// <summary>
        /// Sets every value directly with no catalogue lookup; the catalogue itself and
        /// GetMeasurements are built through this constructor.
        /// </summary>
        public GaltenixAttributeViewModel(string attribute, string label, string dataType, bool isReadonly = false, bool isKey = false, GaltenixAttributeType type = GaltenixAttributeType.CORE)
        {
            // Assigned first for the same reason as in the other constructor: a Measurment type
            // clears Attribute and Name, which the next two lines then set again.
            Type = type;
            Attribute = attribute;
            Name = label;
            DataType = dataType;
            IsReadOnly = isReadonly;
            IsKeyAttribute = isKey;
        }

        public string Attribute
        {
            get => attribute;
            set
            {
                attribute = value;
                OnPropertyChanged(nameof(Attribute));
            }
        }

        /// <summary>
        /// Plain auto-property, so a change to Name raises no OnPropertyChanged, unlike Attribute,
        /// DataType and Type.
        /// </summary>
        public string Name { get; set; }

        public string DataType
        {
            get => dataType;
            set
            {
                   dataType = value;
                    OnPropertyChanged(nameof(DataType));
            }
        }

        public GaltenixAttributeType Type
        {
            get => type;
            set
            {
                // Only an actual change runs the body, so assigning the current type neither
                // clears the fields nor raises a notification.
                if (value != type)
                {                    
                    type = value;
                    // Switching to Measurment empties Name and Attribute, so the caller has to
                    // supply new values after the switch.
                    if (type == GaltenixAttributeType.Measurment)
                    {
                        Name = string.Empty; 
                        Attribute = string.Empty;
                    }
                    OnPropertyChanged(nameof(Type));
                }
            }
        }

        /// <summary>
        /// Has a private setter, so these flags are fixed by the constructors and cannot be changed
        /// from outside.
        /// </summary>
        public bool IsReadOnly { get; private set; }

        public bool IsKeyAttribute { get; private set; }

        public static GaltenixAttributeViewModel GetPredefinedAttribute(string name, ConfigurationElementType objectType)
        {
            // Matches on Attribute, not on the display Name, and ignores case under the current
            // culture, so "bimid" finds "BimId". Returns null when no entry matches.
            return PredefinedAttributes[objectType].FirstOrDefault(a => string.Equals(a.Attribute, name, StringComparison.CurrentCultureIgnoreCase));
        }

        /// <summary>
        /// Returns measurement objects from active database
        /// </summary>
        /// <returns></returns>
        public static List<GaltenixAttributeViewModel> GetMeasurements(Torvoza.Galtenix.SQL.cSQLConnection connection)
        {
            List<GaltenixAttributeViewModel> measurements = new List<GaltenixAttributeViewModel>();

            // Rows come back sorted by position and then by name, and that sorted order is the
            // order of the returned list.
            CSQLQuery q = CSQLQuery.ExecuteQuery("SELECT name, read_only FROM room_measurement_type ORDER BY position, name", null, new ExecuteMethod(), ErrorHandling.SHOW_MESSAGE_IF_ERROR);
            // On a failed query the result is an empty list, never null.
            if (q.Success)
            { 
                while (!q.EOF)
                    {
                        var actualName = q.FieldGetStringByName("name");
                        // Rows with a blank name are skipped, but the cursor still advances below.
                        if (!String.IsNullOrWhiteSpace(actualName))
                        {
                            // The measurement name serves as both Attribute and label with data
                            // type "n"; read-only comes from the read_only column and a
                            // measurement is never a key.
                            var item = new GaltenixAttributeViewModel(actualName, actualName, "n", q.FieldGetBoolByName("read_only"), false, GaltenixAttributeType.Measurment);
                            measurements.Add(item);
                        }
                        // Advances one row; without this step the loop would never reach EOF.
                        q.Skip(1);
                    }
            }

            return measurements;
        }

        /// <summary>
        /// Yields "Type.text", where text is Attribute when Name is null or empty, and otherwise
        /// GetLang applied to Name; for example a CORE entry with empty Name and Attribute "Price"
        /// gives "CORE.Price".
        /// </summary>
        public override string ToString() => $"{Type}.{(string.IsNullOrEmpty(Name)?Attribute:Torvoza.Galtenix.Language.Language.GetLang(Name))}";

        /// <summary>
        /// Hashes Name only, to match Equals, so entries with the same Name collide regardless of
        /// Type or Attribute.
        /// </summary>
        public override int GetHashCode() => Name.GetHashCode();

        /// <summary>
        /// Two attributes are equal when their Names match with an ordinal, case-sensitive
        /// comparison; Type, Attribute and DataType are not compared.
        /// </summary>
        public bool Equals(GaltenixAttributeViewModel other)
        {
            return Name.Equals(other.Name);
        }
    }
}
