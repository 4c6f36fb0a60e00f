/*
 * Supplies the import attributes for FirmContact records: the id as the only update key, a general
 * group of contact fields, and a company group of lookup columns that attach each contact to an
 * existing Firm. The constructor prebuilds the firm lookups into a StringId-keyed map. Get prefers
 * that map and otherwise uses the basic provider. Dynamic data is not supported.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Linq.Expressions;
using Domain;
using Infrastructure.Data;
using Infrastructure.Extensions;
using Infrastructure.ORM;
using Infrastructure.ORM.Attribute;
using Infrastructure.ORM.Property;
using Infrastructure.ORM.Property.Mapper;
using Languages;
namespace Integration.Concepts.Import.ContactImporter
{
    public class ContactImportAttributesFactory : IImportAttributeFactory<FirmContact>, IExcelAttributeProvider
    {
        private readonly IItemPropertyMapper<FirmContact> propertyMapper;
        private readonly IItemPropertyMapperAttributeDescriptorBuilder<FirmContact> descriptorBuilder;
        private readonly ISqlExecuter sqlExecuter;
        private readonly ImportAttributeUtils utils;
        /// <summary>
        /// Set once in the constructor by BuildCompanyContactRelation and read by Get and
        /// BuildCompanyGroup.
        /// </summary>
        private Dictionary<string, IImportAttribute> importAttributeMap;
        public ContactImportAttributesFactory(IItemPropertyMapper<FirmContact> propertyMapper,
            IItemPropertyMapperAttributeDescriptorBuilder<FirmContact> descriptorBuilder,
            ImportAttributeUtils utils,
            ISqlExecuter sqlExecuter)
        {
            this.propertyMapper = propertyMapper;
            this.descriptorBuilder = descriptorBuilder;
            this.utils = utils;
            this.sqlExecuter = sqlExecuter;
            // Must come after the field assignments, since the relation builder uses all three
            // dependencies.
            BuildCompanyContactRelation();
        }
        public bool ContainsDynamicData { get { return false; } }
        /// <summary>
        /// Null in gives null out; mapped firm StringIds (matched ordinally, so letter case counts)
        /// return the lookup attributes, and anything else goes to the basic provider.
        /// </summary>
        public IImportAttribute Get(IAttributeDefinition definition)
        {
            if (definition == null)
                return null;
            IImportAttribute importAttribute;
            if (importAttributeMap.TryGetValue(definition.StringId, out importAttribute))
                return importAttribute;
            return BasicImportAttributeProvider.GetBasicImportAttributeFor(definition);
        }
        /// <summary>
        /// Only the contact id serves as the key, so existing contacts cannot be matched by name or
        /// email.
        /// </summary>
        public IEnumerable<IImportAttribute> GetAttributesToUseAsKeyForUpdate(IEnumerable<AttributeDefinition> attributesToLoadEntitiesWith = null)
        {
            var visibleAttributes = attributesToLoadEntitiesWith?.AsList();
            var contactIdDefinition = propertyMapper.GetDbProperty<FirmContact, int>(contact => contact.Id);
            var contactIdAttribute = utils.GetKeyUpdateAttribute<FirmContact>(contactIdDefinition, visibleAttributes,
                Language.Get("LANG_CONTACT"), contactIdDefinition.LabelFormat,
                descriptorBuilder.GetAttributeDescriptorForAttributeDefinition(contactIdDefinition).ExtendedLabelNoGroupContext.ToFormattable());
            return new IImportAttribute[]
            {
                contactIdAttribute
            };
        }
        /// <summary>
        /// The general group always comes first; the company group follows only when it has rows.
        /// </summary>
        public IEnumerable<ImportAttributesGroup> GetRegularAttributesToUpdate()
        {
            var groups = new List<ImportAttributesGroup>
            {
                BuildGeneralGroup()
            };
            var companyGroup = BuildCompanyGroup();
            if (companyGroup.Rows.Any())
                groups.Add(companyGroup);
            return groups;
        }
        public IEnumerable<ImportAttributesGroup> GetDynamicDataAttributesToUpdate()
        {
            return Enumerable.Empty<ImportAttributesGroup>();
        }
        /// <summary>
        /// Builds the firm name, id and organisation-number lookups on the shared Firm join. Each
        /// resolves a cell value to an existing Firm through the SQL executer. Dictionary.Add
        /// throws if two of these definitions produce the same StringId.
        /// </summary>
        private void BuildCompanyContactRelation()
        {
            importAttributeMap = new Dictionary<string, IImportAttribute>(StringComparer.Ordinal);
            var firmJoinDef = propertyMapper.GetProperty<Firm>(contact => contact.Firm);
            var fullFirmNameAttributeDefinition = propertyMapper.GetProperty<string>(contact => contact.Firm.Name);
            var fullFirmNameAttribute = new GenericItemByLookupImportAttribute<Firm, string>(
                firmJoinDef, firm => firm.Name, sqlExecuter)
            {
                LabelShort = fullFirmNameAttributeDefinition.Label,
                LabelLong = descriptorBuilder.GetAttributeDescriptorForAttributeDefinition(fullFirmNameAttributeDefinition).ExtendedLabelNoGroupContext,
                StringId = fullFirmNameAttributeDefinition.StringId
            };
            importAttributeMap.Add(fullFirmNameAttributeDefinition.StringId, fullFirmNameAttribute);
            var firmIdDefinition = propertyMapper.GetProperty<int>(contact => contact.Firm.Id);
            var firmIdAttribute = new GenericItemByLookupImportAttribute<Firm, int>(firmJoinDef, firm => firm.Id, sqlExecuter)
            {
                LabelShort = firmIdDefinition.Label,
                LabelLong = descriptorBuilder.GetAttributeDescriptorForAttributeDefinition(firmIdDefinition).ExtendedLabelNoGroupContext,
                StringId = firmIdDefinition.StringId
            };
            importAttributeMap.Add(firmIdDefinition.StringId, firmIdAttribute);
            var organizationNumberDefinition = propertyMapper.GetProperty<string>(company => company.Firm.OrganizationNumber);
            var organizationNumberAttribute = new GenericItemByLookupImportAttribute<Firm, string>(firmJoinDef, firm => firm.OrganizationNumber, sqlExecuter)
            {
                LabelShort = organizationNumberDefinition.Label,
                LabelLong = descriptorBuilder.GetAttributeDescriptorForAttributeDefinition(organizationNumberDefinition).ExtendedLabelNoGroupContext,
                StringId = organizationNumberDefinition.StringId
            };
            importAttributeMap.Add(organizationNumberDefinition.StringId, organizationNumberAttribute);
        }
        private ImportAttributesGroup BuildGeneralGroup()
        {
            var rows = new List<ImportAttributesRow>();
            // FirstName is the only mandatory general field; the others are added in this order
            // when Get resolves them.
            AddIfExists(propertyMapper.GetProperty<string>(contact => contact.FirstName), rows, true);
            AddIfExists(propertyMapper.GetProperty<string>(contact => contact.LastName), rows);
            AddIfExists(propertyMapper.GetProperty<string>(contact => contact.CellPhoneNumber), rows);
            AddIfExists(propertyMapper.GetProperty<string>(contact => contact.WorkPhoneNumber), rows);
            AddIfExists(propertyMapper.GetProperty<string>(contact => contact.FaxNumber), rows);
            AddIfExists(propertyMapper.GetProperty<string>(contact => contact.EmailAddress), rows);
            AddIfExists(propertyMapper.GetProperty<string>(contact => contact.Position), rows);
            AddIfExists(propertyMapper.GetProperty<string>(contact => contact.Note), rows);
            return new ImportAttributesGroup(Language.GetLang("LANG_CONTACT"), rows);
        }
        /// <summary>
        /// One row holds the three firm lookups as alternatives. The row is marked mandatory on
        /// import, in line with ContactToSaveValidator rejecting contacts that have no firm.
        /// </summary>
        private ImportAttributesGroup BuildCompanyGroup()
        {
            var groupLabel = Language.GetLang("LANG_COMPANY");
            var rows = new List<ImportAttributesRow>();
            rows.Add(new ImportAttributesRow(new List<IImportAttribute>
            {
                importAttributeMap[propertyMapper.GetProperty<string>(contact => contact.Firm.Name).StringId],
                importAttributeMap[propertyMapper.GetProperty<int>(contact => contact.Firm.Id).StringId],
                importAttributeMap[propertyMapper.GetProperty<string>(contact => contact.Firm.OrganizationNumber).StringId]
            }, true));
            return new ImportAttributesGroup(groupLabel, rows);
        }
        /// <summary>
        /// Skips a definition quietly when Get returns null for it.
        /// </summary>
        private void AddIfExists(AttributeDefinition attribute, IList<ImportAttributesRow> rows, bool isMandatoryOnImport = false)
        {
            var importAttribute = Get(attribute);
            if (importAttribute != null)
                rows.Add(new ImportAttributesRow(importAttribute, isMandatoryOnImport));
        }
    }
}
