/*
 * Defines attribute definitions that read values from Revit elements, and for some of them write
 * values back, so they can be linked to galteNix attributes. A common base holds the string id,
 * labels and group, and bases equality and hashing on the string id alone. An abstract custom
 * layer adds a tooltip label and abstract get and set methods. Concrete definitions read family
 * type, family and category names, a derived room height, or a model name kept in a shared text
 * parameter on project information. A delegate-based definition takes its getter and optional
 * setter from the caller, and static helpers turn the model name into a database filter for the
 * configuration.
 */
using System;
using System.Linq;
using Autodesk.Revit.DB;
using Autodesk.Revit.DB.Architecture;
using System.Windows.Controls;
using Torvoza.Galtenix.Classes;
using Torvoza.Galtenix.ViewModel;
using Torvoza.Galtenix.Classes.Item;
using Autodesk.Revit.Exceptions;

namespace Torvoza.Galtenix.Revit.Classes
{
    /// <summary>
    /// A built in/precreated Revit attribute i.e. it can get the element without
    /// having to do to much track the detail.
    /// </summary>
    abstract class RevitExternalAttributeDefinitionCommon : IExternalAttributeDefinition
    {
        /// <summary>
        /// Backing fields filled by subclass constructors; this base declares no constructor of its
        /// own, so each subclass must set them.
        /// </summary>
        protected string _stringId;
        protected string _label;
        protected string _groupLabel;

        public abstract string LabelToolTipHint { get; }

        public string StringId { get { return _stringId; } }
        public bool IsDefined { get { return true; } }
        public string Label { get { return _label; } }
        public string GroupLabel { get { return _groupLabel; } }
        /// <summary>
        /// Optional description of the label. This can be used to
        /// set a tooltip on the item in the UI.
        /// </summary>
        public string LabelDescription { get; protected set; }

        public bool IsReadOnly { get; set; }

        /// <summary>
        /// Hashing uses only StringId, matching Equals below, so two definitions with the same id
        /// count as the same key in dictionaries and sets even if their labels or types differ; a
        /// null StringId throws here.
        /// </summary>
        public override int GetHashCode()
        {
            return StringId.GetHashCode();
        }

        /// <summary>
        /// Compares string ids only and dereferences other without a null check; the object
        /// overload below screens out null before calling this.
        /// </summary>
        public bool Equals(IExternalAttributeDefinition other)
        {
            return StringId.Equals(other.StringId);
        }

        public override bool Equals(object obj)
        {
            // Anything that is not an IExternalAttributeDefinition, including null, compares
            // unequal.
            var other = obj as IExternalAttributeDefinition;
            return other != null && Equals(other);
        }

        public override string ToString()
        {
            return string.Format("{0}. StrId: '{1}', GroupLabel '{2}' Label: '{3}'", GetType().Name, StringId, GroupLabel, Label);
        }
    }

    /// <summary>
    /// An attribute that must be linked to a galteNix attribute using custom code.
    /// </summary>
    abstract class RevitAbstractCustomAttributeDefinition : RevitExternalAttributeDefinitionCommon
        ,IExternalCustomAttributeDefinition
    {
        /// <summary>
        /// Every custom definition gets its identity and read-only flag through this constructor;
        /// subclasses may then set LabelDescription.
        /// </summary>
        public RevitAbstractCustomAttributeDefinition(string stringId, string label, string groupLabel, bool readOnly)
        {
            _stringId = stringId;
            _label = label;
            _groupLabel = groupLabel;
            IsReadOnly = readOnly;
        }

        /// <summary>
        /// Appends " (?)" only when a description exists, e.g. "Type Name" becomes "Type Name (?)"
        /// because its constructor sets LabelDescription.
        /// </summary>
        public override string LabelToolTipHint
        {
            get
            {
                string extra = "";
                if (LabelDescription != null && LabelDescription.Length > 0)
                {
                    extra = " (?)";
                }
                return Label + extra;
            }
        }

        /// <summary>
        /// Callers pass the Revit object untyped; each subclass casts it itself, so an object of
        /// the wrong type fails with InvalidCastException at that cast.
        /// </summary>
        public abstract object GetValueFrom(object fromObject);
        public abstract bool SetValueTo(object toObject, object value);
    }

    /// <summary>
    /// This is the name of a family symbol.
    /// </summary>
    /// 
    class RevitFamilySymbolNameAttributeDefinition : RevitAbstractCustomAttributeDefinition
    {
        private Document _doc;
        public RevitFamilySymbolNameAttributeDefinition(Document doc)
            : base("REVIT_FAMILYSYMBOL_NAME","Type Name","Identity", false)
        {
            _doc = doc;
            LabelDescription = "Name of the type";
        }

        public override object GetValueFrom(object fromObject)
        {
            // The source must be a FamilySymbol; the value is its type name.
            FamilySymbol item = ((FamilySymbol)fromObject);
            return item.Name;
        }

        public override bool SetValueTo(object toObject, object value)
        {
            FamilySymbol item = ((FamilySymbol)toObject);
            string valueStr;
            // A null value is written as an empty string rather than skipped.
            if (value == null)
            {
                valueStr = string.Empty;
            }
            else
            {
                valueStr = value.ToString();
            }
            
            // Revit rejects invalid names with its own ArgumentException; it is rethrown as a
            // FormatException with a user-readable message and the original kept as the inner
            // exception.
            try
            {
                item.Name = valueStr;
            }
            catch (Autodesk.Revit.Exceptions.ArgumentException e)
            {
                throw new FormatException("Type name may not contain non-prinable and special characters like ? :", e);
            }
            // Returns true only if the name read back equals exactly the string that was set.
            return item.Name == valueStr;
        }
    }

    /// <summary>
    /// This is the family name of a family symbol.
    /// </summary>
    /// 
    class RevitFamilySymbolFamilyNameAttributeDefinition : RevitAbstractCustomAttributeDefinition
    {
        private Document _doc;
        public RevitFamilySymbolFamilyNameAttributeDefinition(Document doc)
            : base("REVIT_FAMILYSYMBOL_FAMILY_NAME", "Family Name", "Identity", true)
        {
            _doc = doc;
            LabelDescription = "Name of the family for the type";
        }

        public override object GetValueFrom(object fromObject)
        {
            // Reads the name through the symbol's Family; the base call marks this definition
            // read-only.
            return ((FamilySymbol)fromObject).Family.Name;
        }

        public override bool SetValueTo(object toObject, object value)
        {
            throw new NotImplementedException();
        }
    }

    /// <summary>
    /// This is the name of a family symbol. Detailed.
    /// </summary>
    /// 
    class RevitFamilySymbolAndTypeNameAttributeDefinition : RevitAbstractCustomAttributeDefinition
    {
        private Document _doc;
        public RevitFamilySymbolAndTypeNameAttributeDefinition(Document doc)
            : base("REVIT_FAMILYSYMBOL_FAMILYSYMBOL_AND_TYPE_NAME", "Family and Type (FamilyName - TypeName)", "Identity", true)
        {
            _doc = doc;
            LabelDescription = "Concatination of family and type name. Format: 'FamilyName - TypeName'";
        }

        public override object GetValueFrom(object fromObject)
        {
            // With family name "Door" and type name "900" this yields "Door - 900".
            return "{0} - {1}".FormatWith(((FamilySymbol)fromObject).Family.Name, ((FamilySymbol)fromObject).Name);
            
        }

        public override bool SetValueTo(object toObject, object value)
        {
            throw new NotImplementedException();
        }
    }

    /// <summary>
    /// This is the name of a family symbol. Detailed.
    /// </summary>
    /// 
    class RevitFamilySymbolAndTypeNameAttributeDefinition2 : RevitAbstractCustomAttributeDefinition
    {
        private Document _doc;
        public RevitFamilySymbolAndTypeNameAttributeDefinition2(Document doc)
            : base("REVIT_FAMILYSYMBOL_FAMILYSYMBOL_AND_TYPE_NAME2", "Family and Type (FamilyName: TypeName)", "Identity", true)
        {
            _doc = doc;
            LabelDescription = "Concatination of family and type name. Same format as Revit: 'FamilyName: TypeName'";
        }

        public override object GetValueFrom(object fromObject)
        {
            // Same pair joined with a colon, e.g. "Door: 900", the form the description gives for
            // Revit's own display.
            return "{0}: {1}".FormatWith(((FamilySymbol)fromObject).Family.Name, ((FamilySymbol)fromObject).Name);

        }

        public override bool SetValueTo(object toObject, object value)
        {
            throw new NotImplementedException();
        }
    }


    /// <summary>
    /// This is the name of the category for a family symbol.
    /// </summary>
    /// 
    class RevitFamilySymbolCategoryNameAttributeDefinition : RevitAbstractCustomAttributeDefinition
    {
        private Document _doc;
        public RevitFamilySymbolCategoryNameAttributeDefinition(Document doc)
            : base("REVIT_FAMILYSYMBOL_CATEGORY_NAME", "Category Name", "Identity", true)
        {
            _doc = doc;
            LabelDescription = "Name of category for the family of the type";
        }

        public override object GetValueFrom(object fromObject)
        {
            // The category comes from the family (FamilyCategory), not from the symbol itself.
            return ((FamilySymbol)fromObject).Family.FamilyCategory.Name;
        }

        public override bool SetValueTo(object toObject, object value)
        {
            throw new NotImplementedException();
        }
    }

    /// <summary>
    /// A Revit custom attribute. It is created with a getter and possibly a setter. If 
    /// the setter is not passed the value cannnot be changed.
    /// </summary>
    class RevitCustomAttributeDefinition : RevitAbstractCustomAttributeDefinition
    {
        /// <summary>
        /// Both delegates can be replaced after construction but only read inside this class.
        /// </summary>
        public Func<object, object> getter { private get; set; }
        public Func<object, object, bool> setter { private get; set; }

        /// <summary>
        /// Read only attribute
        /// </summary>
        /// <param name="getter"></param>
        public RevitCustomAttributeDefinition(string stringId, string label, string groupLabel, Func<object, object> getter)
            : base(stringId, label, groupLabel, true)
        {
            // This form leaves setter null and passes readOnly true, so SetValueTo throws
            // NotImplementedException.
            this.getter = getter;
        }

        /// <summary>
        /// Read/write attribute
        /// </summary>
        /// <param name="getter"></param>
        /// <param name="setter"></param>
        public RevitCustomAttributeDefinition(string stringId, string label, string groupLabel, Func<object, object> getter, Func<object,object, bool> setter)
            : base(stringId, label, groupLabel, false)
        {
            // Passes readOnly false; a null setter given here still makes SetValueTo throw.
            this.setter = setter;
            this.getter = getter;
        }

        public override object GetValueFrom(object fromObject)
        {
            if (getter == null)
            {
                throw new NotImplementedException();
            }
            return getter(fromObject);
        }

        public override bool SetValueTo(object toObject, object value)
        {
            if (setter == null)
            {
                throw new NotImplementedException();
            }
            return setter(toObject, value);
        }
    }

    /// <summary>
    /// Reports a room's height in galteNix length units, taken either from volume divided by area
    /// or from the unbounded height, depending on the document's volume computation setting;
    /// read-only.
    /// </summary>
    class RevitRoomHeightAttributeDefinition : RevitAbstractCustomAttributeDefinition
    {
        private readonly Document doc;

        public RevitRoomHeightAttributeDefinition(Document doc)
            : base("GaltenixExtraAttribute.ROOM_HEIGHT", "Room height. Volume/Area or Unbounded Height", "Dimensions", true)
        {
            this.doc = doc;
            LabelDescription = "If volume calculations are enabled in the document settings it will calculate the room height to be room volume devided by room area." + Environment.NewLine +
                    "This will give an aproximate value for the height of the room below the ceiling. Please not that this will not give exact results if different ceiling heights." + Environment.NewLine +
                    "If volumen calculations is not enabled will use the unbounded height property of the room.";
        }

        public override object GetValueFrom(object fromObject)
        {
            var room = ((Room)fromObject);
            double height;
            // With volume computation on, height is Volume/Area, e.g. 30 / 12 = 2.5 in Revit
            // internal units; 0/0 gives NaN and returns 0, while a zero area with nonzero volume
            // gives infinity, which the range check below turns into 0.
            if (doc.Settings.VolumeCalculationSetting.VolumeCalculationOptions.VolumeComputationEnable)
            {
                height = room.Volume/room.Area;
                if (Double.IsNaN(height)) return 0;
            }
            else
            {
                height = room.UnboundedHeight;
            }

            // The decimal cast below would throw OverflowException for values outside decimal
            // range, including infinities, so those return 0 instead.
            if (height > (double)Decimal.MaxValue || height < (double)Decimal.MinValue) return 0;

            // The height is scaled by the converter's Revit-to-galteNix length factor in decimal
            // arithmetic.
            var converter = new ProjectUnitConversions();
            return (decimal)height * converter.RevitToGaltenixLengthFactor;
        }

        public override bool SetValueTo(object toObject, object value)
        {
            throw new NotImplementedException();
        }
    }

    /// <summary>
    /// Model name kept as a shared text parameter on the document's project information element;
    /// read-only as a linked attribute.
    /// </summary>
    class RevitModelNameAttribute : RevitAbstractCustomAttributeDefinition
    {
        /// <summary>
        /// Used both as this definition's string id and as the parameter name looked up on the
        /// element.
        /// </summary>
        public const string MODEL_NAME_PARAM = "model_name_galtenix";
        private const string ModelNameParamLabel = "Model Name (galteNix)";

        public RevitModelNameAttribute() : base(MODEL_NAME_PARAM,ModelNameParamLabel, "Model information", true) { }

        public override object GetValueFrom(object fromObject)
        {
            // Any other element is redirected to its document's ProjectInformation, so the value
            // is per document; a non-Element argument throws InvalidCastException.
            if (!(fromObject is ProjectInfo))
            {
                fromObject = ((Element)fromObject).Document.ProjectInformation;
            }
            var item = (Element)fromObject;
            // Returns null when the parameter does not exist yet, e.g. before
            // CreateSharedParameter has been run on this document.
            var param = item.get_Parameter(MODEL_NAME_PARAM);
            if (param != null)
            {
                return param.AsString();
            }
            return null;
        }

        public override bool SetValueTo(object toObject, object value)
        {
            if (!(toObject is ProjectInfo))
            {
                toObject = ((Element)toObject).Document.ProjectInformation;
            }
            var item = (Element)toObject;
            // Creates the shared parameter before looking it up; returns false if it still cannot
            // be found.
            CreateSharedParameter(item.Document);
            var param = item.get_Parameter(MODEL_NAME_PARAM);
            if (param != null)
            {
                param.Set(value.ToString());
                return true;
            }
            return false;
        }

        public static void CreateSharedParameter(Document doc)
        {
            // A single text parameter bound as an instance parameter to the Project Information
            // category through RevitUtils.
            var info = new RevitUtils.SharedParameterInfo()
                {
                    name = MODEL_NAME_PARAM,
                    type = ParameterType.Text
                };
            var cat = doc.Settings.Categories[BuiltInCategory.OST_ProjectInformation];
            RevitUtils.CreateInstanceSharedParameters(new[] { info }, cat, doc);
        }

         /// <summary>
        /// Checks if model name must be filled in for implicit model level filter
        /// </summary>
        /// <param name="config"></param>
        /// <returns></returns>
        public static bool CheckMustSetModelName(IRevitCommandData data, AttributeConfiguration config)
        {
            // Returns false when no configuration element uses the model name id, true when one
            // does but its definition is not yet resolved, and otherwise true only if the
            // document's model name is null or empty.
            var modelRestrictElement = config.Elements.FirstOrDefault(e => e.ExternalAttributeId == RevitModelNameAttribute.MODEL_NAME_PARAM);
            if (modelRestrictElement == null)
            {
                return false;
            }

            if (modelRestrictElement.ExternalAttributeDefinition == null)
            {
                return true; // Model attribute in galtenix - the setup has yet to be defined
            }
            else
            {
                // Throws InvalidCastException if a different definition type carries the model
                // name id.
                var modelNameAttribute = (RevitModelNameAttribute)modelRestrictElement.ExternalAttributeDefinition;
                var modelName = (string)modelNameAttribute.GetValueFrom(data.Document.ProjectInformation);
                return String.IsNullOrEmpty(modelName);
            }

        }

        /// <summary>
        /// Check if a filter exists for the model id. If it does the configration must be linked for instance 
        /// configurations to work. 
        /// </summary>
        /// <param name="config"></param>
        /// <returns></returns>
        public static LinkRoomViewModelBase.ModelFilterInfo CheckForModelRestriction(IRevitCommandData data, AttributeConfiguration config)
        {
            // A null configuration means no model restriction: an empty filter info.
            if (config == null)
            {
                return new LinkRoomViewModelBase.ModelFilterInfo();
            }

            // Prefers an element whose resolved definition is the model name attribute; otherwise
            // falls back to matching by id and, when found, creates the shared parameter in the
            // document before reading the element again.
            var modelRestrictElement = config.Elements.FirstOrDefault(e =>
                (e.ExternalAttributeDefinition is RevitModelNameAttribute));
            if (modelRestrictElement == null)
            {
                modelRestrictElement = config.Elements.FirstOrDefault(e => e.ExternalAttributeId == RevitModelNameAttribute.MODEL_NAME_PARAM);
                if(modelRestrictElement != null)
                {
                    CreateSharedParameter(data.Document);
                    modelRestrictElement = config.Elements.FirstOrDefault(e => e.ExternalAttributeId == RevitModelNameAttribute.MODEL_NAME_PARAM);
                }
            }

            if (modelRestrictElement != null)
            {
                var modelNameAttribute = modelRestrictElement.ExternalAttributeDefinition as RevitModelNameAttribute;
                // An id match whose definition is not the model name attribute is an error rather
                // than being ignored.
                if (modelNameAttribute == null)
                {
                    throw new GaltenixException("The model parameter count not be found");
                }

                var modelName = (string)modelNameAttribute.GetValueFrom(data.Document.ProjectInformation);
                // A configuration that uses the model name on a document without one cannot build
                // the filter, so it throws.
                if (String.IsNullOrEmpty(modelName))
                {
                    throw new ModelNameNotSetException();
                }
                
                // Matches items whose galteNix attribute equals the current model name or is
                // unset; e.g. model name "North" shows "Model filter: <label> = North or not set"
                // as visible extra filter text.
                var filterInfo = new LinkRoomViewModelBase.ModelFilterInfo()
                {
                    ModelFilter = new DbFilter(new DbFilterAttribute(modelRestrictElement.GaltenixAttributeDefinition, modelName)).
                    Or(new DbFilterAttribute(modelRestrictElement.GaltenixAttributeDefinition, null)),
                    ExtraFilterVisibility = System.Windows.Visibility.Visible,
                    ExtraFilterText = "Model filter: {0} = {1} or not set".FormatWith(modelRestrictElement.GaltenixAttributeLabel, modelName),
                    DbAttributeDefinition = modelRestrictElement.GaltenixAttributeDefinition
                };
                return filterInfo;
            }
            // No model name element in the configuration: an empty filter info, i.e. no
            // restriction.
            return new LinkRoomViewModelBase.ModelFilterInfo();
        }

        /// <summary>
        /// Thrown by CheckForModelRestriction so callers can tell a missing model name apart from
        /// other GaltenixException errors.
        /// </summary>
        public class ModelNameNotSetException : GaltenixException  
        {
            public ModelNameNotSetException() : base("The current configuration requires a model name to be set. Please use options dialog to do this first") { }
        }
    }

}
