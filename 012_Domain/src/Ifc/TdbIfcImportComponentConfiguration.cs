/*
 * Holds one component entry of an IFC import configuration: the IFC classes text, a back-reference
 * to its parent configuration, and the attribute rules that belong to it.
 */
using System.Collections.Generic;
using System.Diagnostics;
using Infrastructure.ORM;

namespace Domain.Ifc
{
    [DebuggerDisplay("TdbIfcImportComponentConfiguration: Id = {Id}, IfcClasses = {IfcClasses}")]
    public class TdbIfcImportComponentConfiguration : DbParametricItem
    {
        public int Id { get; set; }
        public TdbIfcImportConfiguration Configuration { get; set; }
        public string IfcClasses { get; set; }
        public IList<TdbIfcImportComponentAttributeConfiguration> ComponentAttributeConfigurations { get; set; }
    }
}
