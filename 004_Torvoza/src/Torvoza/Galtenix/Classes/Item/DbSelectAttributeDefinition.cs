/*
 * Defines a read-only attribute computed by a raw SELECT expression and read back under an alias.
 * The alias doubles as StringId, so lookups by id and by result column use the same name. These
 * attributes are excluded from default loads.
 */
namespace Torvoza.Galtenix.Classes.Item
{
    public class DbSelectAttributeDefinition : DbAttributeDefinition
    {
        private readonly string selectAttribPart;
        private readonly string selectAsNamePart;

        public DbSelectAttributeDefinition(string name, string selectAttrib, string selectAsName, AttributeType attributeType)
        {
            this.Label = name;
            this.IsReadOnly = true;
            this.AttributeType = attributeType;
            this.IsDefaultIncludedInLoad = false;
            this.selectAttribPart = selectAttrib;
            this.selectAsNamePart = selectAsName;
            StringId = selectAsName;
        }

        public override string SelectAttrib
        {
            get
            {
                return selectAttribPart;
            }
        }

        public override string SelectAs
        {
            get
            {
                return selectAsNamePart;
            }
        }
    }
}
