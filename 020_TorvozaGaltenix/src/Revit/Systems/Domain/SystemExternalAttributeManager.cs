using System;
using System.Collections.Generic;
using System.Linq;
using Autodesk.Revit.DB;
using Integration.Concepts;
using Torvoza.Galtenix.Revit.RevitServices;
using Torvoza.Galtenix.Revit.Classes;
using Torvoza.Galtenix.Revit.Classes.AttributeDefinitionSyncing;
using Torvoza.Galtenix.Revit.Classes.AttributeDefinitionSyncing.Room;
using Category = Autodesk.Revit.DB.Category;

namespace Torvoza.Galtenix.Revit.Systems.Domain
{
    // an ExternalAttributeManager handles all the parameters that are either present in the Revit project or
    // an be created within the galtenix item plugin. To configure an attribute, a number or property is assigned
    // to it. This manager then maps the property to the attribute and can also assist with creating the necessary
    // parameter-definitions.

    public abstract partial class SystemExternalAttributeManager : IExternalAttributeManager
    {
        /// <summary>
        /// Subclasses supply the categories and built-in parameters; the command data gives access
        /// to the active document.
        /// </summary>
        protected SystemExternalAttributeManager(IRevitCommandData data)
        {
            this.data = data;
        }

        private readonly IRevitCommandData data;
        private IList<Category> categories;

        /// <summary>The document's categories for <see cref="BuiltInCategories"/>, read once.</summary>
        private IList<Category> Categories
        {
            get { return categories ?? (categories = BuiltInCategories.Select(c => data.Document.Settings.Categories.get_Item(c)).Where(c => c != null).ToList()); }
        }

        /// <summary>
        /// Specify a list of BuildInCategories Revit API enums 
        /// </summary>
        protected abstract IEnumerable<BuiltInCategory> BuiltInCategories
        {
            get;
        }

        /// <summary>
        /// Specify BuildIn Instance parameters
        /// </summary>
        protected abstract IEnumerable<IExternalAttributeDefinition> BuiltInInstanceParameters
        {
            get;
        }

        /// <summary>
        /// Specify BuildIn Type parameters
        /// </summary>
        protected abstract IEnumerable<IExternalAttributeDefinition> BuiltInTypeParameters
        {
            get;
        }

        // can attributes be created.
        // it is hard-coded to yes.
        public bool SupportsAttributeCreation => true;

        // method to return all external attributes which we want galtenix to handle
        // each configured attribute in our config that is not in this list will be ignored.
        // for all attributes in the list that are not configured, the cache (automatically) will assume NO object
        // has ANY value for it (even if it does), effectively ignoring it.
        public IEnumerable<IExternalAttributeDefinition> GetAllExternalAttributeDefinitions()
        {
            var attrList = new List<IExternalAttributeDefinition>();

            // Instance parameters found on the categories stay writable.
            attrList.AddRange(RevitUtils.GetInstanceParameterDefinitions(Categories, data.Document)
                .Select(sharedParam => new RevitExternalAttributeDefinition(sharedParam)));
            // Type parameters are marked read-only because a value set on a type is shared by
            // every instance of that type.
            attrList.AddRange(RevitUtils.GetTypeParameterDefinitions(Categories, data.Document)
                .Select(sharedParam => new RevitExternalAttributeDefinition(sharedParam) { IsReadOnly = true }));
            attrList.AddRange(BuiltInInstanceParameters);
            // The comments parameter is added for every system kind, because both default
            // configurations map description to it.
            attrList.Add(new RevitExternalAttributeDefinition(BuiltInParameter.ALL_MODEL_INSTANCE_COMMENTS,
                BuiltInParameterGroup.PG_GENERAL, false));
            attrList.AddRange(BuiltInTypeParameters);
            // The global id and IfcGuid attributes are always added, so the guid mapping in the
            // defaults can always be resolved.
            attrList.Add(new ElementGlobalIdAttribute());
            attrList.Add(new ElementIfcGuidAttribute());

            // The list can hold duplicates if a subclass also lists comments; nothing here removes
            // them.
            return attrList;
        }

        // if a configured attribute is not in this list (it was not found in revit, maybe it didnt exist),
        // then something can be done about it here.
        // it is left empty, so such an attribute is ignored
        public void HandleNotFoundExternalAttribute(IAttributeConfigurationElement element)
        {
        }
    }
}
