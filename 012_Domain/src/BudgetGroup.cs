/*
 * Defines a budget group with a code and a name and maps it to the budget_group table. The
 * property mapper fills itself from BudgetGroupMapper under the budget label, so it depends on the
 * values declared there.
 */
using System.Linq.Expressions;
using Infrastructure;
using Infrastructure.ORM;
using Infrastructure.ORM.Attribute;
using Languages;

namespace Domain
{
    public class BudgetGroup : DbParametricItem
    {
        public string Code { get; set; }

        public string Name { get; set; }

        /// <summary>
        /// No null check is made, so a null Code gives " - Name"; for example, Code "B1" and Name
        /// "Rent" give "B1 - Rent".
        /// </summary>
        public string CodeAndName => Code + " - " + Name;
    }

    public class BudgetGroupMapper : DbItemMapper<BudgetGroup>
    {
        public BudgetGroupMapper() : base("budget_group")
        {
            // The code is read from column "no" and may not be null.
            Value("no").WithLabelConstant("LANG_CODE").BindTo(x => x.Code).WithAttributeType(new AttributeType(AttributeStorageType.Standard, AttributeDataType.Char)).NotNullable();
            Value("name").WithLabelConstant("LANG_NAME").BindTo(x => x.Name);
        }

    }

    public class BudgetGroupPropertyMapper : ItemPropertyMapper<BudgetGroup>
    {
        public BudgetGroupPropertyMapper(Infrastructure.ORM.Property.Mapper.IItemPropertyMapperFactory mapperFactory) : base(mapperFactory)
        {
            AddAllPropertiesFromDbMapper(Language.Get("LANG_BUDGET"));
        }
    }
}
