/*
 * Supplies the import attributes for Firm records: the key columns used to match rows to existing
 * firms, the grouped editable columns, and the lookup columns that attach a parent firm. The
 * constructor prebuilds the three parent-firm lookup attributes into a map keyed by attribute
 * StringId. Get checks that map first and falls back to the basic provider, and every other method
 * reaches attributes through Get or the map. Dynamic data is not supported, so only regular groups
 * are produced.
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
namespace Integration.Concepts.Import.CompanyImporter
{
    public class CompanyImportAttributesFactory : IImportAttributeFactory<Firm>, IExcelAttributeProvider
    {
        private readonly IItemPropertyMapper<Firm> propertyMapper;
        private readonly IItemPropertyMapperAttributeDescriptorBuilder<Firm> descriptorBuilder;
        private readonly ImportAttributeUtils utils;
        private readonly ISqlExecuter sqlExecuter;
        /// <summary>
        /// Filled once by BuildParentCompanyRelation during construction; Get and
        /// BuildParentCompanyGroup read it, and it is never null after the constructor returns.
        /// </summary>
        private Dictionary<string, IImportAttribute> importAttributeMap;
        public CompanyImportAttributesFactory(IItemPropertyMapper<Firm> propertyMapper,
            IItemPropertyMapperAttributeDescriptorBuilder<Firm> descriptorBuilder, ImportAttributeUtils utils,
            ISqlExecuter sqlExecuter)
        {
            this.propertyMapper = propertyMapper;
            this.descriptorBuilder = descriptorBuilder;
            this.utils = utils;
            this.sqlExecuter = sqlExecuter;
            // Must run after the fields above are assigned, because it reads propertyMapper,
            // descriptorBuilder and sqlExecuter.
            BuildParentCompanyRelation();
        }
        public bool ContainsDynamicData { get { return false; } }
        /// <summary>
        /// Resolves a definition to its import attribute: null in gives null out, a registered
        /// parent-firm StringId gives the prebuilt lookup attribute, and any other definition goes
        /// to the basic provider.
        /// </summary>
        public IImportAttribute Get(IAttributeDefinition definition)
        {
            if (definition == null)
                return null;
            IImportAttribute importAttribute;
            // The map uses ordinal comparison, so a StringId that differs only in letter case will
            // not match and falls through to the basic provider.
            if (importAttributeMap.TryGetValue(definition.StringId, out importAttribute))
                return importAttribute;
            return BasicImportAttributeProvider.GetBasicImportAttributeFor(definition);
        }
        /// <summary>
        /// Returns the three columns that can identify an existing firm, in the order id, name,
        /// organisation number. Each gets the company label and its extended label.
        /// </summary>
        public IEnumerable<IImportAttribute> GetAttributesToUseAsKeyForUpdate(IEnumerable<AttributeDefinition> attributesToLoadEntitiesWith = null)
        {
            // The null-conditional leaves visibleAttributes null when no attributes were passed,
            // and that null goes on to GetKeyUpdateAttribute.
            var visibleAttributes = attributesToLoadEntitiesWith?.AsList();
            var companyIdDefinition = propertyMapper.GetDbProperty<Firm, int>(company => company.Id);
            var companyIdAttribute = utils.GetKeyUpdateAttribute<Firm>(companyIdDefinition, visibleAttributes,
                Language.Get("LANG_COMPANY"), companyIdDefinition.LabelFormat,
                descriptorBuilder.GetAttributeDescriptorForAttributeDefinition(companyIdDefinition).ExtendedLabelNoGroupContext.ToFormattable());
            var companyNameAttributeDefinition = propertyMapper.GetDbProperty<Firm, string>(company => company.Name);
            var companyNameAttribute = utils.GetKeyUpdateAttribute<Firm>(companyNameAttributeDefinition, visibleAttributes,
                Language.Get("LANG_COMPANY"), companyNameAttributeDefinition.LabelFormat,
                descriptorBuilder.GetAttributeDescriptorForAttributeDefinition(companyNameAttributeDefinition).ExtendedLabelNoGroupContext.ToFormattable());
            var companyOrganizationNumberDefinition = propertyMapper.GetDbProperty<Firm, string>(company => company.OrganizationNumber);
            var companyOrganizationNumberAttribute = utils.GetKeyUpdateAttribute<Firm>(companyOrganizationNumberDefinition, visibleAttributes,
                Language.Get("LANG_COMPANY"), companyOrganizationNumberDefinition.LabelFormat,
                descriptorBuilder.GetAttributeDescriptorForAttributeDefinition(companyOrganizationNumberDefinition).ExtendedLabelNoGroupContext.ToFormattable());
            return new List<IImportAttribute>
            {
                companyIdAttribute,
                companyNameAttribute,
                companyOrganizationNumberAttribute
            };
        }
        /// <summary>
        /// Company details come first; the parent-firm group is appended after them only when it
        /// has rows.
        /// </summary>
        public IEnumerable<ImportAttributesGroup> GetRegularAttributesToUpdate()
        {
            var groups = new List<ImportAttributesGroup>
            {
                BuildCompanyGroup()
            };
            var parentCompanyGroup = BuildParentCompanyGroup();
            if (parentCompanyGroup.Rows.Any())
                groups.Add(parentCompanyGroup);
            
            return groups;
        }
        public IEnumerable<ImportAttributesGroup> GetDynamicDataAttributesToUpdate()
        {
            return Enumerable.Empty<ImportAttributesGroup>();
        }
        /// <summary>
        /// Creates one lookup attribute per parent-firm field (name, id, organisation number). All
        /// three share the ParentFirm join definition and the SQL executer, so a cell value is used
        /// to find an existing Firm by that field instead of being written as plain data. Each is
        /// stored under its definition's StringId; Dictionary.Add throws if two definitions ever
        /// share a StringId.
        /// </summary>
        private void BuildParentCompanyRelation()
        {
            importAttributeMap = new Dictionary<string, IImportAttribute>(StringComparer.Ordinal);
            var parentCompanyJoinDef = propertyMapper.GetProperty<Firm>(company => company.ParentFirm);
            var parentCompanyNameAttributeDefinition = propertyMapper.GetProperty<string>(company => company.ParentFirm.Name);
            var parentCompanyNameAttribute = new GenericItemByLookupImportAttribute<Firm, string>(
                parentCompanyJoinDef, parentCompany => parentCompany.Name, sqlExecuter)
            {
                LabelShort = parentCompanyNameAttributeDefinition.Label,
                LabelLong = descriptorBuilder.GetAttributeDescriptorForAttributeDefinition(parentCompanyNameAttributeDefinition).ExtendedLabelNoGroupContext,
                StringId = parentCompanyNameAttributeDefinition.StringId
            };
            importAttributeMap.Add(parentCompanyNameAttributeDefinition.StringId, parentCompanyNameAttribute);
            var parentCompanyIdDefinition = propertyMapper.GetProperty<int>(company => company.ParentFirm.Id);
            var parentCompanyIdAttribute = new GenericItemByLookupImportAttribute<Firm, int>(parentCompanyJoinDef, parentCompany => parentCompany.Id, sqlExecuter)
            {
                LabelShort = parentCompanyIdDefinition.Label,
                LabelLong = descriptorBuilder.GetAttributeDescriptorForAttributeDefinition(parentCompanyIdDefinition).ExtendedLabelNoGroupContext,
                StringId = parentCompanyIdDefinition.StringId
            };
            importAttributeMap.Add(parentCompanyIdDefinition.StringId, parentCompanyIdAttribute);
            var parentCompanyOrganizationNumberAttributeDefinition = propertyMapper.GetProperty<string>(company => company.ParentFirm.OrganizationNumber);
            var parentCompanyOrganizationNumberAttribute = new GenericItemByLookupImportAttribute<Firm, string>(parentCompanyJoinDef, parentCompany => parentCompany.OrganizationNumber, sqlExecuter)
            {
                LabelShort = parentCompanyOrganizationNumberAttributeDefinition.Label,
                LabelLong = descriptorBuilder.GetAttributeDescriptorForAttributeDefinition(parentCompanyOrganizationNumberAttributeDefinition).ExtendedLabelNoGroupContext,
                StringId = parentCompanyOrganizationNumberAttributeDefinition.StringId
            };
            importAttributeMap.Add(parentCompanyOrganizationNumberAttributeDefinition.StringId, parentCompanyOrganizationNumberAttribute);
        }
        /// <summary>
        /// Rows appear in call order, and only Name is marked mandatory on import. A field is left
        /// out when Get yields null for it.
        /// </summary>
        private ImportAttributesGroup BuildCompanyGroup()
        {
            var rows = new List<ImportAttributesRow>();
            AddIfExists(propertyMapper.GetProperty<string>(company => company.Name), rows, true);
            AddIfExists(propertyMapper.GetProperty<string>(company => company.PostalAddress), rows);
            AddIfExists(propertyMapper.GetProperty<string>(company => company.StreetAddress), rows);
            AddIfExists(propertyMapper.GetProperty<string>(company => company.PhoneNumber1), rows);
            AddIfExists(propertyMapper.GetProperty<string>(company => company.PhoneNumber2), rows);
            AddIfExists(propertyMapper.GetProperty<string>(company => company.FaxNumber1), rows);
            AddIfExists(propertyMapper.GetProperty<string>(company => company.FaxNumber2), rows);
            AddIfExists(propertyMapper.GetProperty<string>(company => company.EmailAddress), rows);
            AddIfExists(propertyMapper.GetProperty<string>(company => company.Homepage), rows);
            AddIfExists(propertyMapper.GetProperty<string>(company => company.OrganizationNumber), rows);
            AddIfExists(propertyMapper.GetProperty<string>(company => company.BusinessType), rows);
            AddIfExists(propertyMapper.GetProperty<string>(company => company.Note), rows);
            AddIfExists(propertyMapper.GetProperty<string>(company => company.Country), rows);
            return new ImportAttributesGroup(Language.GetLang("LANG_COMPANY_DETAILS"), rows);
        }
        /// <summary>
        /// Puts the three parent-firm lookups together in one row so they are offered as
        /// alternative ways to name the same parent. The row is not marked mandatory, so a firm may
        /// be imported without a parent.
        /// </summary>
        private ImportAttributesGroup BuildParentCompanyGroup()
        {
            var groupLabel = Language.GetLang("LANG_PARENT_COMPANY");
            var rows = new List<ImportAttributesRow>();
            rows.Add(new ImportAttributesRow(new List<IImportAttribute>
            {
                importAttributeMap[propertyMapper.GetProperty<int>(company => company.ParentFirm.Id).StringId],
                importAttributeMap[propertyMapper.GetProperty<string>(company => company.ParentFirm.Name).StringId],
                importAttributeMap[propertyMapper.GetProperty<string>(company => company.ParentFirm.OrganizationNumber).StringId]
            }));
            return new ImportAttributesGroup(groupLabel, rows);
        }
        /// <summary>
        /// Adds a single-attribute row only when Get returns an attribute, so an unresolved
        /// definition is skipped quietly.
        /// </summary>
        private void AddIfExists(AttributeDefinition attribute, IList<ImportAttributesRow> rows, bool isMandatoryOnImport = false)
        {
            var importAttribute = Get(attribute);
            if (importAttribute != null)
                rows.Add(new ImportAttributesRow(importAttribute, isMandatoryOnImport));
        }
    }
}
