/*
 * Supplies the attribute definitions offered for Revit rooms, built on first request and cached
 * per instance. The list starts with fixed built-in room parameters and then the model name, Revit
 * unique id and IFC GUID attributes. Next come the instance parameter definitions that RevitUtils
 * returns for the rooms category. It ends with the computed room height and the design option name
 * and primary-flag attributes. Instances are obtained only through Create, because the constructor
 * is private.
 */
using System.Collections.Generic;
using Autodesk.Revit.DB;
using Torvoza.Galtenix.Addins.Classes;

namespace Torvoza.Galtenix.Revit.Classes
{
    /// <summary>
    /// Gets and sets external attributes for the PropertyManager to use [Room]
    /// </summary>
    internal class RevitExternalRoomAttributeManager : IExternalAttributeManager
    {
        private readonly IRevitCommandData commandData;
        private List<IExternalAttributeDefinition> attributeDefinitions = null;
        private readonly Category category;

        /// <summary>
        /// The rooms category is resolved once from the document held by the command data.
        /// </summary>
        private RevitExternalRoomAttributeManager(IRevitCommandData data)
        {
            this.commandData = data;
            this.category = data.Document.Settings.Categories.get_Item(BuiltInCategory.OST_Rooms);
        }

        /// <summary>
        /// Factory used in place of the private constructor. The command data it takes supplies the
        /// rooms category, the parameter definitions and the document for room height.
        /// </summary>
        internal static RevitExternalRoomAttributeManager Create(IRevitCommandData data)
        {
            return new RevitExternalRoomAttributeManager(data);
        }

        public Category Category
        {
            get { return this.category; }
        }

        public bool SupportsAttributeCreation
        {
            get { return true; }
        }

        /// <inheritdoc />
        public IEnumerable<IExternalAttributeDefinition> GetAllExternalAttributeDefinitions()
        {
            // Later calls return this cached list, including the room height definition bound to
            // the document that was current on the first call.
            if (this.attributeDefinitions != null)
            {
                return this.attributeDefinitions;
            }

            // Raw built-in parameter values paired with groups. The third argument is true for
            // some entries and false for others, and is passed unchanged to
            // RevitExternalAttributeDefinition.
            this.attributeDefinitions = new List<IExternalAttributeDefinition>
                {
                    new RevitExternalAttributeDefinition((BuiltInParameter)(-1012113), (BuiltInParameterGroup)(-5000114), true),
                    new RevitExternalAttributeDefinition((BuiltInParameter)(-1006909), (BuiltInParameterGroup)(-5000100), false),
                    new RevitExternalAttributeDefinition((BuiltInParameter)(-1006924), (BuiltInParameterGroup)(-5000119), false),
                    new RevitExternalAttributeDefinition((BuiltInParameter)(-1006916), (BuiltInParameterGroup)(-5000119), true),
                    new RevitExternalAttributeDefinition((BuiltInParameter)(-1010106), (BuiltInParameterGroup)(-5000100), false),
                    new RevitExternalAttributeDefinition((BuiltInParameter)(-1006902), (BuiltInParameterGroup)(-5000101), true),
                    new RevitExternalAttributeDefinition((BuiltInParameter)(-1006906), (BuiltInParameterGroup)(-5000100), false),
                    new RevitExternalAttributeDefinition((BuiltInParameter)(-1006903), (BuiltInParameterGroup)(-5000100), false),
                    new RevitExternalAttributeDefinition((BuiltInParameter)(-1006920), (BuiltInParameterGroup)(-5000101), true),
                    new RevitExternalAttributeDefinition((BuiltInParameter)(-1006925), (BuiltInParameterGroup)(-5000119), false),
                    new RevitExternalAttributeDefinition((BuiltInParameter)(-1006922), (BuiltInParameterGroup)(-5000119), true),
                    new RevitExternalAttributeDefinition((BuiltInParameter)(-1006904), (BuiltInParameterGroup)(-5000100), false),
                    new RevitExternalAttributeDefinition((BuiltInParameter)(-1006917), (BuiltInParameterGroup)(-5000101), true),
                    new RevitExternalAttributeDefinition((BuiltInParameter)(-1006905), (BuiltInParameterGroup)(-5000100), false),
                    new RevitExternalAttributeDefinition((BuiltInParameter)(-1006900), (BuiltInParameterGroup)(-5000100), false),
                    new RevitExternalAttributeDefinition((BuiltInParameter)(-1006921), (BuiltInParameterGroup)(-5000101), true),
                    new RevitExternalAttributeDefinition((BuiltInParameter)(-1006901), (BuiltInParameterGroup)(-5000100), false),
                    new RevitExternalAttributeDefinition((BuiltInParameter)(-1006907), (BuiltInParameterGroup)(-5000100), false),
                    new ModelNameAttribute(),
                    new ElementGlobalIdAttribute(),
                    new ElementIfcGuidAttribute()
                };

            // Each definition that RevitUtils returns for the rooms category is wrapped and
            // appended after the fixed entries and the identity attributes.
            foreach (var definition in RevitUtils.GetInstanceParameterDefinitions(new[] { this.category }, commandData.Document))
            {
                var attr = new RevitExternalAttributeDefinition(definition);
                this.attributeDefinitions.Add(attr);
            }

            // Room height receives the document because its calculation reads that document's
            // volume computation setting.
            this.attributeDefinitions.Add(new RoomHeightAttributeDefinition(this.commandData.Document));
            this.attributeDefinitions.Add(new DesignOptionNameAttribute());
            this.attributeDefinitions.Add(new DesignOptionIsPrimaryAttribute());
            // The computed attributes are added last, so they follow every parameter-based
            // definition in the returned order.
            return this.attributeDefinitions;
        }

        /// <inheritdoc />
        public void HandleNotFoundExternalAttribute(AttributeConfigurationElement element)
        {
            //Not used
        }
    }
}
