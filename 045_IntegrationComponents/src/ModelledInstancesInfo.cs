/*
 * Enumerable collection of modelled instance info that carries an overall request status.
 */
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using Integration.Components.Concepts;

namespace Integration.Components
{
    public class ModelledInstancesInfo : IEnumerable<ModelledInstanceInfo>
    {
        private IList<ModelledInstanceInfo> items;

        public IEnumerable<ModelledInstanceInfo> Instances 
        {
            // Never returns null: an unset list yields an empty sequence.
            get { return items ?? Enumerable.Empty<ModelledInstanceInfo>(); }
            // Assigning builds a new list, so later changes to the source sequence are not seen;
            // null becomes an empty list.
            set { items = (value ?? Enumerable.Empty<ModelledInstanceInfo>()).ToList();}
        }

        public RequestStatus Status { get; set; }

        public IEnumerator<ModelledInstanceInfo> GetEnumerator()
        {
            return Instances.GetEnumerator();
        }

        IEnumerator IEnumerable.GetEnumerator()
        {
            return GetEnumerator();
        }
    }
}
