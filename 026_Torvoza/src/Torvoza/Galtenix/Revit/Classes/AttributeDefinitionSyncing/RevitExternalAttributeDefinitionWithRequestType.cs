/*
 * Extends the Revit built-in-parameter attribute definition with a get-element-value request type,
 * supplied once at construction and exposed through IAttributeDefinitionWithRequestType.
 */
using Autodesk.Revit.DB;
using Integration.Concepts;
using Integration.Concepts.Model;


namespace Torvoza.Galtenix.Revit.Classes.AttributeDefinitionSyncing
{
    public class RevitExternalAttributeDefinitionWithRequestType : RevitExternalAttributeDefinition, IAttributeDefinitionWithRequestType
    {
        public RevitExternalAttributeDefinitionWithRequestType(BuiltInParameter builtInParameter, BuiltInParameterGroup parameterGroup, bool isReadOnly, IGetElementValueRequestType valueRequestType)
            : base(builtInParameter, parameterGroup, isReadOnly)
        {
            GetElementValueRequestType = valueRequestType;
        }

        /// <summary>
        /// Read-only after construction, so the request type can never change after the definition
        /// is built.
        /// </summary>
        public IGetElementValueRequestType GetElementValueRequestType { get; }
    }
}
