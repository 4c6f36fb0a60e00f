/*
 * Supplies the same constant text for every exported item and raises change notifications so
 * bindings to the derived Definition and DisplayName refresh with it. Its Definition "f|" + Value
 * is parsed back by keeping everything after the first '|', so a value like "a|b" survives the
 * round trip.
 */
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using Frontend.WPF.PropertyChanged;
using Infrastructure.ORM;
using Infrastructure.ORM.Attribute;

namespace Integration.Office.ExcelExport.ExcelColumns
{
    public class FixedValueExcelColumn : PropertyChangedImpl, IExcelColumn
    {
        private string value;

        public FixedValueExcelColumn(string value)
        {
            Value = value;
        }


        public string Definition { get { return "f|" + Value; } }

        public string Format { get { return "f"; } }

        public string DisplayName { get { return "\"" + Value + "\""; } }

        public string GroupName { get { return string.Empty; } }

        public string Value
        {
            get { return value; }
            // Definition and DisplayName are computed from Value, so they are notified together
            // with it.
            set
            {
                this.value = value;
                Notify("Value");
                Notify("Definition");
                Notify("DisplayName");
            }
        }

        public IList<AttributeDefinition> AttributeDefinitions => new List<AttributeDefinition>();

        public IList<object> Values(IEnumerable<DbParametricItem> dataSource)
        {
            return dataSource.Select(x => (object)Value).ToList();
        }

        public override string ToString()
        {
            return DisplayName;
        }
    }
}
