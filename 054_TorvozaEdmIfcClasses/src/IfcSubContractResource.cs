using System.Data;

namespace Torvoza.Edm.IfcClasses
{
    /// <summary>
    /// A sub-contract resource  represents external personnel hired by the contractor for undertaking a specified set of work under an agreed sub-contract.
    /// </summary>
    /// <remarks>IfcSubContractResource shall be used within the subcontract resource use context. (by IfcDocumentReference with ReferenceToDocument relationship), if a sub-contract is referenced by multiple products,
    ///  multiple instances of IfcDocumentReference are used to reference a single instance of IfcSubcontractResource. The resource assigned to the process, line item or task represents the fact that this
    ///  subcontracting work is a resource for the process. The document reference indicates that this resource is represented by the actual subcontractor document. For example, it indicates
    ///  an association with a specific line of subcontract scope.</remarks>
    public class IfcSubContractResource : IfcConstructionResource
    {
        /// <summary>
        /// Textual description of the purpose of the sub-contractor resource.
        /// </summary>
        public IfcText JobDescription { get; private set; }

        /// <summary>
        /// The job description is read as a string and cast to IfcText.
        /// </summary>
        protected override void LoadValues(DataRow row)
        {
            base.LoadValues(row);
            // A null column passes null into the IfcText cast, so JobDescription may end up unset.
            JobDescription = (IfcText)row.Field<string>("JobDescription");
        }
    }
}
