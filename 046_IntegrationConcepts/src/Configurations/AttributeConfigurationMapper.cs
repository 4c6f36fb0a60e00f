/*
 * Maps attribute configurations to the external_app_configuration table; name, type and both flags
 * are non-nullable.
 */
using System.Linq.Expressions;
using Infrastructure;
using Infrastructure.ORM;

namespace Integration.Concepts.Configurations
{
    public class AttributeConfigurationMapper : DbItemMapper<AttributeConfiguration>
    {
        public AttributeConfigurationMapper() : base("external_app_configuration")
        {
            this.SerialId("id").BindTo<int>(x => x.Id);
            this.Value("name").BindTo<string>(x => x.Name).NotNullable();
            this.Value("config_type").BindTo<string>(x => x.Type).NotNullable();
            // ApplicableTo is stored through DbApplicableTo as a string array in a list-of-text
            // column, not as the identifier collection itself.
            this.Value("applicable_to").BindTo<string[]>(x => x.DbApplicableTo).WithAttributeType(new AttributeType(AttributeStorageType.List, AttributeDataType.TEXT));
            this.Value("available_to_users").BindTo<bool>(x => x.AvailableToUsers).NotNullable();
            this.Value("is_default").BindTo<bool>(x => x.IsDefault).NotNullable();
        }
    }
}
