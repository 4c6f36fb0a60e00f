using System;
using System.Collections.Generic;
using System.Data;

namespace Torvoza.Edm.IfcClasses
{
    /// <summary>
    /// Defines an address using telecommunication lines, the http protocols internet and other electronic communication devices.
    /// </summary>
    ///  <remarks>
    /// For example, an address may be a telephone number, or a URL or an email address.
    /// </remarks>
    public class IfcTelecomAddress : IfcAddress
    {
        /// <summary>
        /// Each of the three lists stays null when its column is null, so the matching property
        /// returns null, not an empty list.
        /// </summary>
        private EdmAggregate<IfcLabel> aggTelephoneNumbers;

        private EdmAggregate<IfcLabel> aggFacsimileNumbers;

        private EdmAggregate<IfcLabel> aggElectronicMailAddresses;
        
        /// <summary>
        /// Usually the first telephone number. The Uri protocol telephone is used for calls to this a telecom adress.
        /// </summary>
        public IfcLabel PagerNumber { get; private set; }

        /// <summary>
        /// NOTE:The syntax defines the address location, and must also specify the protocol used.
        /// For example,
        /// http://myproject.example/main/plans/myhousepaint.html
        /// In this example, the URL now indicates in the file /main/plans, on the host myproject.example, can be
        /// found the document myhousepaint.html. To refer to the document only, the file path is used after the
        /// path:file Uri identifier. 
        /// </summary>
        public IfcLabel WWWHomePageURL { get; private set; }

        /// <summary>
        /// List of telephone numbers to which calls can be placed.
        /// </summary>
        public EdmAggregate<IfcLabel> TelephoneNumbers
        {
            get
            {
                return aggTelephoneNumbers == null ? null : ObjectStore.Get<EdmAggregate<IfcLabel>>(aggTelephoneNumbers);
            }
        }

        /// <summary>
        /// NOTE: The facsimile in the telephone system is also referred to a telecopy or fax. 
        /// </summary>
        public EdmAggregate<IfcLabel> FacsimileNumbers
        {
            get
            {
                return aggFacsimileNumbers == null ? null : ObjectStore.Get<EdmAggregate<IfcLabel>>(aggFacsimileNumbers);
            }
        }

        /// <summary>
        /// NOTE: The purpose of the mailto Uri protocol identifier is to provide a comprehensive access
        /// method for Internet users to send electronic mail messages in the most convenient way possible. 
        /// </summary>
        public EdmAggregate<IfcLabel> ElectronicMailAddresses
        {
            get
            {
                return aggElectronicMailAddresses == null ? null : ObjectStore.Get<EdmAggregate<IfcLabel>>(aggElectronicMailAddresses);
            }
        }

        /// <summary>
        /// The base address values load first; then the two labels and the three list references
        /// are read.
        /// </summary>
        protected override void LoadValues(DataRow row)
        {
            base.LoadValues(row);
            // Single labels come straight from string columns; a null cell is passed to the
            // IfcLabel conversion as is.
            this.PagerNumber = (IfcLabel)row.Field<string>("PagerNumber");
            this.WWWHomePageURL = (IfcLabel)row.Field<string>("WWWHomePageURL");
            
            // The three list columns each hold the id of a stored aggregate of labels.
            int? TelephoneNumbers = row.Field<int?>("TelephoneNumbers");
            if (TelephoneNumbers != null)
                this.aggTelephoneNumbers = ObjectStore.Get<EdmAggregate<IfcLabel>>((int)TelephoneNumbers);

            int? FacsimileNumbers = row.Field<int?>("FacsimileNumbers");
            if (FacsimileNumbers != null)
                this.aggFacsimileNumbers = ObjectStore.Get<EdmAggregate<IfcLabel>>((int)FacsimileNumbers);

            int? ElectronicMailAddresses = row.Field<int?>("ElectronicMailAddresses");
            if (ElectronicMailAddresses != null)
                this.aggElectronicMailAddresses = ObjectStore.Get<EdmAggregate<IfcLabel>>((int)ElectronicMailAddresses);
        }
    }
}
