/*
 * Holds one stored mapping between Galtenix attribute definitions and external attribute
 * definitions: a row of external_app_configuration plus its element rows in
 * external_app_configuration_element. The elements, the two not-linked lists and the key element
 * can only be read after BuildAndValidateElements has run; before that their accessors throw
 * InvalidOperationException. Building loads the element rows through the nested ElementBuilder. It
 * resolves each saved Galtenix id, through the optional id translator, and each saved external id
 * against the available definitions. It then collects the definitions no element uses and runs
 * validation. Messages gather in ValidateErrorMsgs, and ApplicableTo limits which categorized
 * items the configuration matches.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using Domain;
using Infrastructure;
using Infrastructure.ORM;
using Infrastructure.ORM.Attribute;
using Infrastructure.Syntax;
using Infrastructure.Units;
using Integration.Concepts;
using Integration.Concepts.Import;
using Integration.Concepts.Syncing;
using Torvoza.Galtenix.Classes;
using Torvoza.Galtenix.ORM;
using Torvoza.Galtenix.Language;
using System.Collections;

namespace Torvoza.Galtenix.Addins.Classes
{
    /// <summary>
    /// Column values are read and written through DbItem's GetValue and SetValue by column name.
    /// The Name, IsAvailableToUsers and IsDefault setters also raise a property-change notification
    /// carrying the property name.
    /// </summary>
    public class AttributeConfiguration : DbItem, IAttributeConfigurationPersisted
    {
        /// <summary>
        /// Set to true only as the last step of BuildAndValidateElements and reset by ReBuild.
        /// Elements, NotLinkedGaltenixElements, NotLinkedModelElements, KeyAttributeDefinition,
        /// AllGaltenixDbAttributes and GetDbAttributesWithKey all throw while it is false.
        /// </summary>
        protected bool elementsBuild = false;
        protected IList<IAttributeConfigurationElementPersisted> configElements;
        protected IAttributeConfigurationElementPersisted keyConfigElement;
        /// <summary>
        /// Created lazily by CreateNewElement, CopyElementsFrom and LoadConfigElements. ReBuild
        /// sets it to null, so the next use creates a fresh builder bound to the current id.
        /// </summary>
        private ElementBuilder elementBuilder;
        private List<IAttributeDescriptor> notLinkedGaltenixElements;
        private List<IExternalAttributeDefinition> notLinkedModelElements;

        /// <summary>
        /// Loads and creates element rows filtered to the single configuration id captured at
        /// construction.
        /// </summary>
        class ElementBuilder : DbItemBuilder<AttributeConfigurationElement>
        {
            private readonly int configuration;

            public ElementBuilder(AttributeConfiguration config)
                : base(config.Project)
            {
                // ReadId throws when the id column is empty or not an integer, so a builder can
                // only be made for a configuration whose row already has an id.
                configuration = config.ReadId();
                FromPart = " FROM external_app_configuration_element conf ";
                WherePart = " WHERE conf.configuration = :configuration";
                OrderByAttributeId = "configuration";

                // Supplies the value for the :configuration placeholder in WherePart, so only this
                // configuration's rows are returned.
                WhereParams.Add("configuration", configuration);
            }

            protected override List<DbAttributeDefinition> BuildAttributes()
            {
                // Maps each column of the element table to a localized label and a data type. The
                // direction column uses the element-direction enum type rather than a plain
                // string.
                return new List<DbAttributeDefinition>()
                           {
                               new DbSerialAttributeDefinition(Language.Language.GetLang("LANG_ID"), "conf", "id"),
                               new DbValueAttributeDefinition(Language.Language.GetLang("LANG_CONFIGURATIONID"), "conf", "configuration", true, false, new AttributeType(AttributeDataType.Integer)),
                               new DbValueAttributeDefinition(Language.Language.GetLang("LANG_GALTENIX_ATTRIBUTE_ID"), "conf", "galtenix_attribute_id", false, false, new AttributeType(AttributeDataType.String)),
                               new DbValueAttributeDefinition(Language.Language.GetLang("LANG_GALTENIX_ATTRIBUTE_LABEL"), "conf", "galtenix_attribute_label", false, false, new AttributeType(AttributeDataType.String)),
                               new DbValueAttributeDefinition(Language.Language.GetLang("LANG_EXTERNAL_ATTRIBUTE_ID"), "conf", "external_attribute_id", false, false, new AttributeType(AttributeDataType.String)),
                               new DbValueAttributeDefinition(Language.Language.GetLang("LANG_EXTERNAL_ATTRIBUTE_LABEL"), "conf", "external_attribute_label", false, false, new AttributeType(AttributeDataType.String)),
                               new DbValueAttributeDefinition(Language.Language.GetLang("LANG_DIRECTION"), "conf", "direction", false, false, new AttributeType(AttributeDataType.AttrConfigElementDirectionEnum))
                           };
            }

            protected override void AfterNewCreated(AttributeConfigurationElement onItem)
            {
                // Stamps the owning configuration id on each newly created element, so saving it
                // attaches the row to this configuration.
                onItem.LoadValue("configuration", configuration);
            }
        }

        public int Id
        {
            get { return ReadId(); }
        }

        public string Name
        {
            get
            {
                return (string)GetValue("name");
            }
            set
            {
                SetValue("name", value);
                OnPropertyChanged("Name");
            }
        }

        public string Type
        {
            get
            {
                return (string)GetValue("config_type");
            }
        }

        public virtual bool IsAvailableToUsers
        {
            get
            {
                return (bool)GetValue("available_to_users");
            }
            set
            {
                SetValue("available_to_users", value);
                OnPropertyChanged("IsAvailableToUsers");
            }
        }

        public virtual bool IsDefault
        {
            get
            {
                return (bool)GetValue("is_default");
            }
            set
            {
                SetValue("is_default", value);
                OnPropertyChanged("IsDefault");
            }
        }

        /// <summary>
        /// When true, BuildAndValidateElements neither chooses a key element nor applies the
        /// single-key check.
        /// </summary>
        public bool HasApplicableToLimitation
        {
            get
            {
                return ApplicableTo.Any();
            }
        }

        public bool IsReadOnly { get; set; }

        /// <summary>
        /// GetAvailableGaltenixAttributes, AllGaltenixDbAttributes and GetDbAttributesWithKey
        /// dereference this without a null check, so it must be assigned before building. Only the
        /// id-translation helpers tolerate null.
        /// </summary>
        public IConfigurationAttributeDefinitionManager GaltenixAttributeManager { get; set; }

        public IList<IAttributeConfigurationElementPersisted> Elements
        {
            get
            {
                if (!elementsBuild)
                    throw new InvalidOperationException("AttributeConfiguration must be built before using it");

                return configElements;
            }
        }

        IEnumerable<IAttributeConfigurationElement> IAttributeConfiguration.Elements { get { return Elements; } }

        public List<IAttributeDescriptor> NotLinkedGaltenixElements
        {
            get
            {
                if (!elementsBuild)
                    throw new InvalidOperationException("AttributeConfiguration must be built before using it");

                return notLinkedGaltenixElements;
            }
        }

        public List<IExternalAttributeDefinition> NotLinkedModelElements
        {
            get
            {
                if (!elementsBuild)
                    throw new InvalidOperationException("AttributeConfiguration must be built before using it");

                return notLinkedModelElements;
            }
        }

        public IAttributeConfigurationElementPersisted KeyAttributeDefinition
        {
            get
            {
                if (!elementsBuild)
                    throw new InvalidOperationException("AttributeConfiguration must be built before using it");

                return keyConfigElement;
            }
        }

        /// <summary>
        /// The getter turns an empty stored list into a new empty collection and otherwise parses
        /// each stored string with CreateIdentifiers. The setter treats null as "no limitation" and
        /// otherwise stores only each identifier's Key. Round-tripping therefore depends on Key
        /// having the "a" or "a#b" shape that CreateIdentifiers reads back.
        /// </summary>
        public IIdentifierCollection ApplicableTo
        {
            get
            {
                if (!ApplicableToInternal.Any())
                {
                    IIdentifierCollection collection = new IdentifierCollection(new List<IIdentifier>());
                    return collection;
                }
                return CreateIdentifiers(ApplicableToInternal);
            }

            set
            {
                if (value == null)
                {
                    ApplicableToInternal = new List<string>();
                    return;
                }
                IEnumerable<string> withoutConfig = value.Select(v => v.Key);
                ApplicableToInternal = withoutConfig;
            }
        }

        /// <summary>
        /// Casts the key element's Galtenix definition to DbAttributeDefinition. The explicit
        /// interface version below instead returns null when no key element was chosen.
        /// </summary>
        public DbAttributeDefinition GaltenixAttributeKeyDefinition
        {
            get
            {
                return (DbAttributeDefinition)KeyAttributeDefinition.GaltenixAttributeDefinition;
            }
        }

        IAttributeDefinition IAttributeConfiguration.GaltenixAttributeKeyDefinition
        {
            get
            {
                if (KeyAttributeDefinition == null)
                    return null;

                return KeyAttributeDefinition.GaltenixAttributeDefinition;
            }
        }

        IAttributeConfigurationElement IAttributeConfiguration.KeyAttributeDefinition
        {
            get
            {
                return KeyAttributeDefinition;
            }
        }

        /// <summary>
        /// Null when the last build chose no key element, for example when zero or several
        /// GaltenixToExternal elements exist.
        /// </summary>
        public IExternalAttributeDefinition ExternalAttributeKeyDefinition
        {
            get
            {
                if (KeyAttributeDefinition == null)
                    return null;

                return KeyAttributeDefinition.ExternalAttributeDefinition;
            }
        }

        /// <summary>
        /// Builds a new list on each read, so callers can add to or remove from the result without
        /// affecting later reads.
        /// </summary>
        public List<DbAttributeDefinition> AllGaltenixDbAttributes
        {
            get
            {
                if (!elementsBuild)
                    throw new InvalidOperationException("AttributeConfiguration must be built before using it");

                // Elements with no galtenix definition contribute nothing. Each definition may
                // expand into several database attributes.
                var all =
                    configElements.SelectMany(
                        e => e.GaltenixAttributeDefinition == null ? Enumerable.Empty<DbAttributeDefinition>()
                            : e.GaltenixAttributeDefinition.ToDbAttributes())
                    .ToList();

                // Mandatory attributes are always included, added with AddUnique so they are not
                // duplicated. GaltenixAttributeManager must be set before this is read.
                foreach (var man in GaltenixAttributeManager.MandatoryGaltenixAttributeDefinitions)
                    all.AddUnique(man);

                return all;
            }
        }

        /// <summary>
        /// Both interface views return the same freshly built list as the public property.
        /// </summary>
        IEnumerable<IAttributeDefinition> IAttributeConfiguration.AllGaltenixDbAttributes { get { return this.AllGaltenixDbAttributes; } }
        IEnumerable<DbAttributeDefinition> IAttributeConfigurationExtended.AllGaltenixDbAttributes { get { return this.AllGaltenixDbAttributes; } }

        public string ValidateErrorMsgs { get; private set; }

        /// <summary>
        /// False before the first build even when no messages exist, because ValidateErrorMsgs is
        /// only reset once building starts.
        /// </summary>
        public bool IsValid
        {
            get
            {
                return elementsBuild && string.IsNullOrEmpty(ValidateErrorMsgs);
            }
        }

        /// <summary>
        /// Depends only on the current user of the global project instance, not on this item:
        /// editable when AdmRights equals 1.
        /// </summary>
        public override bool IsEditable
        {
            get
            {
                return ProjectBase.CurrentInstance.CurrentUser.AdmRights == 1;
            }
        }

        /// <summary>
        /// Table holding the configuration row itself; element rows live in
        /// external_app_configuration_element and are filtered by its configuration column.
        /// </summary>
        protected override string DbRelationName
        {
            get
            {
                return "external_app_configuration";
            }
        }

        /// <summary>
        /// The column holds a string array. A null column reads as an empty sequence, and an empty
        /// sequence is written back as null, so "empty" and "unset" are stored the same way.
        /// </summary>
        private IEnumerable<string> ApplicableToInternal
        {
            get
            {
                return (string[])GetValue("applicable_to") ?? new string[] { };
            }
            set
            {
                string[] applicableTO = null;
                if (value.Any())
                {
                    applicableTO = value.ToArray();
                }

                SetValue("applicable_to", applicableTO);
            }
        }

        /// <summary>
        /// Parses the id with invariant culture from whatever object the column holds. A stored 42,
        /// boxed or as "42", yields 42; null or "abc" throws with the current user's permission
        /// text in the message. The Id property goes through this, so reading Id on a row without
        /// an id throws.
        /// </summary>
        public int ReadId()
        {
            object obj = GetValue("id");
            int Id = -1;
            if (obj == null || !int.TryParse(obj.ToString(), NumberStyles.Integer, CultureInfo.InvariantCulture, out Id))
                throw new InvalidOperationException(string.Format("Unable to read Id from Db. (Id: {0}). ", obj) +
                        string.Format("Current user permissions: {0}", ProjectBase.CurrentInstance.CurrentUser.ToExceptionString()));

            return Id;
        }

        /// <summary>
        /// An invalid configuration is never available. A valid one is available to everyone when
        /// IsAvailableToUsers is set, and otherwise only to admins. Example: valid, not available
        /// to users, admin user gives true; the same with a non-admin gives false.
        /// </summary>
        public bool GetIsAvailableToCurrentUser(IUser currentUser)
        {
            return IsValid && (IsAvailableToUsers || currentUser.IsAdmin);
        }

        /// <summary>
        /// Resolves each requested id through the manager in the given order, keeping duplicates,
        /// then appends the key definition unless the list already contains it. Example: ["a","b"]
        /// with key "k" gives [a,b,k], while ["k","a"] gives [k,a].
        /// </summary>
        public List<DbAttributeDefinition> GetDbAttributesWithKey(string[] attributeIds)
        {
            if (!elementsBuild)
                throw new InvalidOperationException("AttributeConfiguration must be built before using it");

            var result = new List<DbAttributeDefinition>();
            foreach (string attributeId in attributeIds)
            {
                result.Add(GaltenixAttributeManager.GetAttributeDefinition(attributeId));
            }

            if (!result.Contains(GaltenixAttributeKeyDefinition))
            {
                result.Add(GaltenixAttributeKeyDefinition);
            }

            return result;
        }

        /// <summary>
        /// Creates a plain element with no Galtenix definition attached.
        /// </summary>
        public AttributeConfigurationElement CreateNewElement()
        {
            return CreateNewElement(null);
        }

        /// <summary>
        /// Picks the element subclass from the definition. RfpAttributeDefinition gets
        /// AttributeConfigurationRdsElement. ArticleSpecificationAttributeDefinition, or any
        /// definition whose StringId starts with "dyn_article_" and is not
        /// OccurrenceInstanceDataAttributeDefinition, gets AttributeConfigurationArticleElement.
        /// Null and everything else get the base element. Example: a non-occurrence definition with
        /// id "dyn_article_weight" yields an article element.
        /// </summary>
        public AttributeConfigurationElement CreateNewElement(IAttributeDefinition forGaltenixAttribute)
        {
            if (elementBuilder == null)
                elementBuilder = new ElementBuilder(this);

            AttributeConfigurationElement result;
            if (forGaltenixAttribute is RfpAttributeDefinition)
                result = elementBuilder.CreateNewSubclassItem<AttributeConfigurationRdsElement>();

            else if (forGaltenixAttribute is ArticleSpecificationAttributeDefinition ||
                     ((forGaltenixAttribute != null) && forGaltenixAttribute.StringId.StartsWith("dyn_article_") &&
                     !(forGaltenixAttribute is OccurrenceInstanceDataAttributeDefinition)))
                result = elementBuilder.CreateNewSubclassItem<AttributeConfigurationArticleElement>();

            else result = elementBuilder.CreateNewItem();

            // Only a given definition is attached. The saved id is then stored in
            // inverse-translated form by SetGaltenixAttributeToNewElement.
            if (forGaltenixAttribute != null)
                SetGaltenixAttributeToNewElement(forGaltenixAttribute, result);

            return result;
        }

        /// <summary>
        /// Each source element must be an AttributeConfigurationElement, or the cast throws. Copies
        /// are saved one by one, so a failure partway leaves the earlier copies stored.
        /// configElements is not updated; the copies appear only after ReBuild reloads the
        /// elements.
        /// </summary>
        public void CopyElementsFrom(IList<IAttributeConfigurationElementPersisted> elements)
        {
            if (elementBuilder == null)
                elementBuilder = new ElementBuilder(this);

            foreach (var element in elements)
            {
                elementBuilder.CopyItem((AttributeConfigurationElement)element).Save();
            }
        }

        /// <summary>
        /// Clearing the flag is needed because BuildAndValidateElements returns early once built.
        /// Dropping the builder makes the reload use a new one.
        /// </summary>
        public void ReBuild(IExternalAttributeManager manager)
        {
            this.elementsBuild = false;
            this.elementBuilder = null;
            BuildAndValidateElements(manager);
        }

        /// <summary>
        /// Repeated calls do nothing until ReBuild. Both attribute lists are collected first,
        /// including the added date and time entries, so saved ids that refer to those entries can
        /// be matched while the elements are linked.
        /// </summary>
        public void BuildAndValidateElements(IExternalAttributeManager manager)
        {
            if (elementsBuild)
                return;

            // Reset here because every later message is appended with +=.
            ValidateErrorMsgs = string.Empty;
            var galtenixAttributes = GetAvailableGaltenixAttributes().ToList();
            var externalAttributes = GetAvailableExternalAttributeDefinitions(manager).ToList();

            // list of defined elements
            configElements = LoadConfigElements();

            foreach(var element in this.configElements)
            {
                // Copies the manager's capability flag onto each element before it is linked and
                // validated.
                element.ExternalSystemSupportsAttributeCreation = manager.SupportsAttributeCreation;

                // Reads the raw saved Galtenix id from the element's own column. It may differ
                // from the current id when a translator is configured.
                string attributeId = ((Attribute<DbAttributeDefinition>)element.GetAttribute("galtenix_attribute_id")).StrValue;
                SetGaltenixAttributeToElementFromSavedKey(attributeId, galtenixAttributes, element);

                // Matches by exact StringId; the first external definition with that id wins.
                IExternalAttributeDefinition foundExternalAttribute = externalAttributes.Find(attr =>
                        attr.StringId == ((Attribute<DbAttributeDefinition>)element.GetAttribute("external_attribute_id")).StrValue);

                // When no external definition matches, the element keeps no external definition
                // from this loop and the manager's HandleNotFoundExternalAttribute decides what to
                // do with it.
                if (foundExternalAttribute != null)
                    element.ExternalAttributeDefinition = foundExternalAttribute;

                else // nothing found for current element
                    manager.HandleNotFoundExternalAttribute(element);
            }

            // available galtenix elements without config
            notLinkedGaltenixElements = galtenixAttributes
                .Where(attribute => configElements.FirstOrDefault(elem => Equals(elem.GaltenixAttributeDefinition, attribute.Attribute)) == null)
                .ToList();

            // available revit elements without config
            notLinkedModelElements = externalAttributes
                .Where(attribute => configElements.FirstOrDefault(elem => elem.ExternalAttributeDefinition == attribute) == null)
                .ToList();


            // With an ApplicableTo limitation this whole check is skipped and keyConfigElement is
            // not assigned here.
            if (!HasApplicableToLimitation)
            {
                // The key element is recognised by its direction alone. Exactly one element with
                // direction GaltenixToExternal must exist; zero or two or more add the error and
                // clear the key, so KeyAttributeDefinition is then null.
                IAttributeConfigurationElementPersisted[] keyConfigurationElements = configElements.Where(elem =>
                        (elem.Direction == AttributeConfigurationElementDirection.GaltenixToExternal)).ToArray();

                if (keyConfigurationElements.Count() != 1)
                {
                    ValidateErrorMsgs += Language.Language.GetLang("LANG_ERROR_COLON_THE_CONFIGURATION_MUST_HAVE_ONE_AND_ONLY_ONE_KEY_ITEM") + System.Environment.NewLine;
                    keyConfigElement = null;
                }
                else
                {
                    keyConfigElement = keyConfigurationElements.First();
                }
            }

            // The same set goes to every element's Validate in list order, so anything one call
            // adds is visible to the later elements.
            var occuppiedExternalIds = new HashSet<string>();
            foreach (IAttributeConfigurationElementPersisted element in configElements)
            {
                string elemValidateErrorMsgs;
                // Element messages are appended after any key-element error, in element order.
                if (!element.Validate(occuppiedExternalIds, out elemValidateErrorMsgs))
                    ValidateErrorMsgs += elemValidateErrorMsgs;
            }

            // Reached only when every step above completed. An exception earlier leaves the flag
            // false, so the accessors keep throwing and the next call starts over.
            elementsBuild = true;
        }

        /// <summary>
        /// Delegates to ApplicableTo; with no stored identifiers that is an empty collection.
        /// </summary>
        ConfigMatchType ICanMatchToItemWithCategory.IsMatch(IHaveCategory externalItem)
        {
            return ApplicableTo.IsMatch(externalItem);
        }

        /// <summary>
        /// Override this if loading config elements should be done out of the box
        /// </summary>
        /// <returns></returns>
        protected virtual IList<IAttributeConfigurationElementPersisted> LoadConfigElements()
        {
            // OfType drops any loaded item that does not implement
            // IAttributeConfigurationElementPersisted instead of failing on it.
            if (elementBuilder == null)
                elementBuilder = new ElementBuilder(this);

            return elementBuilder.GetAllItems().OfType<IAttributeConfigurationElementPersisted>().ToList();
        }

        /// <summary>
        /// Adds two database-evaluated static attributes, now() as a string and now()::date as a
        /// date, unless the manager already supplies descriptors with the same ids.
        /// </summary>
        private IEnumerable<IAttributeDescriptor> GetAvailableGaltenixAttributes()
        {
            var result = GaltenixAttributeManager.GetAllAvilableAttributeDescriptorsForEditor().ToList();

            if (result.FirstOrDefault(attb => attb.Attribute.StringId == "current-datetime-fromdb") == null)
            {
                var attDef = new DbSelectAttributeDefinition("current-datetime-fromdb", "now()",
                                                                "current_datetime", new AttributeType(AttributeDataType.String))
                                 {
                                     Label = Language.Language.GetLang("LANG_LAST_SYNCRONIZED_DATE_AND_TIME"),
                                     LabelDescription = Language.Language.GetLang("LANG_GETS_CURRENT_DATE_AND_TIME_WHEN_THE_SYNCRONIZATION_IS_PERFORMED"),
                                     AttributeGroup = Language.Language.GetLang("LANG_STATIC_VALUES"),
                                 };
                result.Add(new DbItemAttributeDescriptorProxy(attDef));
            }

            if (result.FirstOrDefault(attb => attb.Attribute.StringId == "current-date-fromdb") == null)
            {
                var attDef = new DbSelectAttributeDefinition("current-date-fromdb", "now()::date",
                                                                "current_date", new AttributeType(AttributeDataType.Date))
                                 {
                                     Label = Language.Language.GetLang("LANG_LAST_SYNCRONIZED_DATE"),
                                     LabelDescription = Language.Language.GetLang("LANG_GETS_CURRENT_DATE_WHEN_THE_SYNCRONIZATION_IS_PERFORMED"),
                                     AttributeGroup = Language.Language.GetLang("LANG_STATIC_VALUES"),
                                 };
                result.Add(new DbItemAttributeDescriptorProxy(attDef));
            }

            return result;
        }

        /// <summary>
        /// Always appends two client-side computed definitions, unlike the Galtenix side, which
        /// checks for existing ids first. The values come from the local clock, and the date uses
        /// ToShortDateString with the current culture's format.
        /// </summary>
        private IEnumerable<IExternalAttributeDefinition> GetAvailableExternalAttributeDefinitions(IExternalAttributeManager manager)
        {
            var result =
                manager.GetAllExternalAttributeDefinitions().Select(o => o).ToList();

            result.Add(
                new CustomAttributeDefinition("current-datetime-fromrevit",
                                                 Language.Language.GetLang("LANG_CURRENT_DATE_AND_TIME"),
                                                 Language.Language.GetLang("LANG_STATIC_VALUES"),
                                                 Language.Language.GetLang("LANG_GETS_CURRENT_DATE_AND_TIME_WHEN_THE_SYNCRONIZATION_IS_PERFORMED"),
                                                 o => new ElementValue(DateTime.Now)));
            result.Add(
                new CustomAttributeDefinition("current-date-fromrevit",
                                                 Language.Language.GetLang("LANG_CURRENT_DATE"),
                                                 Language.Language.GetLang("LANG_STATIC_VALUES"),
                                                 Language.Language.GetLang("LANG_GETS_CURRENT_DATE_WHEN_THE_SYNCRONIZATION_IS_PERFORMED"),
                                                 o => new ElementValue(DateTime.Now.ToShortDateString())));

            return result;
        }

        private void SetGaltenixAttributeToElementFromSavedKey(string persistedId, List<IAttributeDescriptor> galtenixAttributes,
                    IAttributeConfigurationElementPersisted element)
        {
            // Stored ids are in persisted form and are translated to the current id before lookup.
            // SetGaltenixAttributeToNewElement applies the inverse translation when saving.
            string idToLookAt = persistedId;
            if (GaltenixAttributeManager != null && GaltenixAttributeManager.AttributeIdTranslator != null)
            {
                idToLookAt = GaltenixAttributeManager.AttributeIdTranslator.TranslateId(idToLookAt);
            }

            IAttributeDescriptor galtenixAttributeToSetFound = galtenixAttributes.Find(attr => attr.Attribute.StringId == idToLookAt);

            // With no match, or no manager, the element keeps no galtenix definition. It then counts
            // as unlinked in AllGaltenixDbAttributes and in the not-linked comparison.
            if (galtenixAttributeToSetFound != null && GaltenixAttributeManager != null)
            {
                // The lookup closure reads GaltenixAttributeManager when it is invoked, not now.
                // The untranslated persistedId is kept as the element's saved key. Example: saved
                // "x" translated to "y" matches descriptor "y" but still stores "x".
                element.SetGaltenixAttributeDefinition(galtenixAttributeToSetFound.Attribute, galtenixAttributeToSetFound.Label,
                                                     sourceAttribute => GaltenixAttributeManager.GetImportAttribute(sourceAttribute), persistedId);
            }
        }

        /// <summary>
        /// Reverses the translation used when loading. Example: a definition with current id "y"
        /// whose inverse translation is "x" is saved as "x", so a later build translates "x" back
        /// to "y" and finds it.
        /// </summary>
        private void SetGaltenixAttributeToNewElement(IAttributeDefinition attributeDefinition, IAttributeConfigurationElementPersisted element)
        {
            string idToSave = attributeDefinition.StringId;
            if (GaltenixAttributeManager != null && GaltenixAttributeManager.AttributeIdTranslator != null)
            {
                idToSave = GaltenixAttributeManager.AttributeIdTranslator.InverseTranslateId(idToSave);
            }

            // Ignores its sourceAttribute argument and always resolves attributeDefinition. It
            // yields Nothing when that is not an AttributeDefinition or no manager is set at call
            // time.
            Func<IAttributeDefinition, Maybe<IImportAttribute>> translate = sourceAttribute =>
                {
                    var attDef = attributeDefinition as AttributeDefinition;
                    if (attDef == null || GaltenixAttributeManager == null)
                        return Maybe<IImportAttribute>.Nothing;

                    return GaltenixAttributeManager.GetImportAttribute(attDef);
                };

            // Prefers the label from the manager's editor descriptor with the same id and falls
            // back to the definition's own Label when there is no manager or no match.
            IAttributeDescriptor galtenixAttributeToSetFound = GaltenixAttributeManager?.GetAllAvilableAttributeDescriptorsForEditor()
                .FirstOrDefault(desc => desc.Attribute.StringId == attributeDefinition.StringId);

            element.SetGaltenixAttributeDefinition(attributeDefinition, galtenixAttributeToSetFound?.Label ?? attributeDefinition.Label,
                                                 translate, idToSave);
        }

        /// <summary>
        /// Splits each stored string on '#'. "A" becomes a one-part identifier and "A#B" a two-part
        /// one. A string with more separators, such as "A#B#C", produces three or more parts and is
        /// skipped.
        /// </summary>
        private IIdentifierCollection CreateIdentifiers(IEnumerable<string> strings)
        {
            var identifiers = new List<IIdentifier>();
            foreach (string s in strings)
            {
                string[] br = s.Split('#');
                if (br.Length == 1)
                    identifiers.Add(new StringIdentifier(br[0]));
                else if (br.Length == 2)
                    identifiers.Add(new StringIdentifier(br[0], br[1]));
            }
            return new IdentifierCollection(identifiers);
        }
    }
}
