/*
 * Defines a currency with a name, a note and a rate, and maps these to the currency table. The
 * name is a standard char column that may not be null.
 */
using System.Linq.Expressions;
using Infrastructure;
using Infrastructure.ORM;
using Infrastructure.ORM.Attribute;
using Languages;

namespace Domain {
    public class Currency : DbParametricItem {
        public string Name { get; set; }

        public string Note { get; set; }

        public int Rate { get; set; }
    }

    public class CurrencyMapper : DbItemMapper<Currency> {
        public CurrencyMapper() : base("currency") {
            Value("name").WithLabelConstant("LANG_NAME").BindTo(x => x.Name).WithAttributeType(new AttributeType(AttributeStorageType.Standard, AttributeDataType.Char)).NotNullable();
            Value("note").WithLabelConstant("LANG_NOTE").BindTo(x => x.Note);
            // Rate is an int, so it holds whole numbers only.
            Value("rate").WithLabelConstant("LANG_RATE").BindTo(x => x.Rate);
        }
    }
}
