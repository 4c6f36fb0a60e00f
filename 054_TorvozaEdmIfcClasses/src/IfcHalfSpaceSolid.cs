using System.Data;

namespace Torvoza.Edm.IfcClasses
{
    /// <summary>Entity (subtype of IfcGeometricRepresentationItem) for HalfSpaceSolid representation</summary>
    /// <remarks>HalfSpaceSolid</remarks>
    /// <developers>IfcEntities.cs c#-template</developers>
    public class IfcHalfSpaceSolid : IfcGeometricRepresentationItem, IfcBooleanOperand
    {
        #region Attributes
        /// <summary>SOLID MODEL DEFINITION (IfcHalfSpaceSolid): DETERMINES THE USE OF THE BASE SURFACES NORMAL, USING THE NORMAL AS IT IS (.T.) OR INVERTING THE NORMALS DIRECTION (.F.).</summary>
        /// <remarks>AgreementFlag</remarks>
        /// <developers>IfcEntities.cs c#-template(bool)</developers>
        public bool? AgreementFlag { get; private set; }
        #endregion Attributes

        #region RefAttributes
        /// <remarks>BaseSurface</remarks>
        /// <developers>IfcEntities.cs c#-template(IfcSurface)</developers>
        private EdmUnknown refBaseSurface;
        #endregion RefAttributes

        #region Properties
        /// <summary>SOLID MODEL DEFINITION (IfcHalfSpaceSolid): THE SURFACE ON WHICH THE HALFSPACE IS DEFINED.</summary>
        /// <remarks>BaseSurface</remarks>
        /// <developers>IfcEntities.cs c#-template(IfcSurface)</developers>
        public IfcSurface BaseSurface
        {
            // The base surface is resolved as an IfcSurface only when read, because the row gives
            // its id without saying which concrete surface type it is.
            get { return refBaseSurface == null ? null : ObjectStore.Get<IfcSurface>(refBaseSurface); }
        }
        #endregion Properties

        #region Methods
        /// <summary>This method defines the Entity reading actions of the EDM system.</summary>
        /// <param name="row">Datarow that holds the parameters of the entity to be loaded</param>
        /// <developers>IfcEntities.cs c#-template</developers>
        protected override void LoadValues(DataRow row)
        {
            base.LoadValues(row);

            // A null flag means the row gave no value; it is not treated as true or false.
            AgreementFlag = row.Field<bool?>("AgreementFlag");
            int? refVal;
            refVal = row.Field<int?>("BaseSurface");
            if (refVal != null)
            {
                // The surface is kept as an untyped reference holding only the id, since
                // IfcSurface is abstract and the concrete type is not known while loading.
                refBaseSurface = new EdmUnknown(refVal.Value);
            }

        }
        #endregion Methods
    }
}
