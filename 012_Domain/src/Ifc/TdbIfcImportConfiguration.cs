/*
 * Top of the IFC import configuration tree: a named configuration with a Domain string and the
 * component configurations that refer back to it through their Configuration property.
 */
using System.Collections.Generic;
using System.Diagnostics;
using Infrastructure.ORM;

namespace Domain.Ifc
{
    [DebuggerDisplay("TdbIfcImportConfiguration: Id = {Id}, Name = {Name}")]
    public class TdbIfcImportConfiguration : DbParametricItem
    {
        public int Id { get; set; }
        public string Name { get; set; }
        public string Domain { get; set; }
        public IList<TdbIfcImportComponentConfiguration> TdbIfcImportComponentConfigurations { get; set; }
    }
}
