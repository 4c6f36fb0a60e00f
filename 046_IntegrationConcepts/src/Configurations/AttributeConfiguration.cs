/*
 * Holds a persisted mapping between Galtenix attributes and external attributes, made of elements
 * with a direction, and resolves those elements against live attribute definitions. Callers first
 * run BuildAndValidateElements, or ReBuild, with an external attribute manager. That pass links
 * each element to its Galtenix and external definitions, finds the single key element, collects
 * unused external attributes and gathers validation messages. The elementsBuilt flag it sets gates
 * the key, not-linked and DB-attribute properties, which throw until then. ApplicableTo is stored
 * as plain strings in DbApplicableTo and parsed into identifiers on every read.
 */
using Domain;
using Infrastructure.Extensions;
using Infrastructure.ORM;
using Infrastructure.ORM.Attribute;
using Infrastructure.Syntax;
using Integration.Concepts.Import;
using Integration.Concepts.Syncing;
using System;
using System.Collections.Generic;
using System.Linq;
using Language = Languages.Language;

namespace Integration.Concepts.Configurations
{
    public class AttributeConfiguration : DbParametricItem, IAttributeConfigurationPersisted, IAttributeConfigurationExtended

    {
        /// <summary>
        /// True only after a build pass has finished; ReBuild and UpdateElementsBuilt reset it.
        /// </summary>
        private bool elementsBuilt;
        /// <summary>
        /// Key element cached by the build when exactly one key element exists; otherwise null.
        /// </summary>
        private IAttributeConfigurationElement keyConfigElement;
        /// <summary>
        /// External attributes left unused by every element, filled in by the build.
        /// </summary>
        private List<IExternalAttributeDefinition> notLinkedModelElements;

        public AttributeConfiguration()
        {
            Elements = new List<IAttributeConfigurationElement>();
            // New configurations require a key by default, which turns on the one-key check during
            // the build.
            NeedsKey = true;
        }

        public int Id { get; set; }

        public string Name { get; set; }

        public string Type { get; set; }

        public string[] DbApplicableTo { get; set; }

        public bool AvailableToUsers { get; set; }

        public bool IsDefault { get; set; }

        public bool NeedsKey { get; set; }

        public IList<IAttributeConfigurationElement> Elements { get; set; }

        public bool HasApplicableToLimitation
        {
            // Any stored identifier counts as a limitation, and a limited configuration skips the
            // one-key check.
            get { return ApplicableTo.Any(); }
        }

        public bool IsReadOnly { get; set; }

        public IConfigurationAttributeDefinitionManager GaltenixConfigAttributeManager { get; set; }
        IEnumerable<IAttributeConfigurationElement> IAttributeConfiguration.Elements { get { return Elements; } }
        public List<IExternalAttributeDefinition> NotLinkedModelElements
        {
            get
            {
                if (!elementsBuilt)
                {
                    throw new InvalidOperationException("AttributeConfiguration must be built before using it");
                }

                return notLinkedModelElements;
            }
        }

        public IAttributeConfigurationElement KeyAttributeDefinition
        {
            get
            {
                if (!elementsBuilt)
                {
                    throw new InvalidOperationException("AttributeConfiguration must be built before using it");
                }

                // Falls back to the first Key-direction element when no key was cached. That
                // covers builds that skip the key check, because of a limitation or NeedsKey being
                // false.
                return keyConfigElement ??
                       Elements.FirstOrDefault(x => x.Direction == AttributeConfigurationElementDirection.Key);
            }
        }

        public IIdentifierCollection ApplicableTo
        {
            get
            {
                // Null or empty storage yields an empty collection, so ApplicableTo never returns
                // null.
                if (DbApplicableTo == null || !DbApplicableTo.Any())
                {
                    return new IdentifierCollection(new List<IIdentifier>());
                }
                return CreateIdentifiers(DbApplicableTo);
            }
            set
            {
                if (value == null)
                {
                    // Null clears the stored identifiers rather than leaving the previous ones.
                    DbApplicableTo = new string[0];
                    return;
                }
                // Only each identifier's Key is stored. CreateIdentifiers later splits these
                // strings on '#' to rebuild the identifiers.
                var keys = value.Select(v => v.Key).ToArray();
                DbApplicableTo = keys;
            }
        }

        public DbAttributeDefinition GaltenixAttributeKeyDefinition
        {
            get
            {
                // A null key element or definition flows through the switch unmatched, and the
                // final line then returns null.
                var keyAttributeDefinition = this.KeyAttributeDefinition?.GaltenixAttributeDefinition;

                // A DbAttributeDefinition is returned as is. A definition with dependents yields
                // its first dependent. Any other definition yields the first of its ToDbAttributes
                // results.
                switch (keyAttributeDefinition)
                {
                    case DbAttributeDefinition keyDefinition:
                        return keyDefinition;
                    case IHasDependentDbAttributeDefinitions dependentDefinition:
                        return dependentDefinition.DependentDefinitions.FirstOrDefault();
                }

                return keyAttributeDefinition?.ToDbAttributes()?.FirstOrDefault();
            }
        }

        IAttributeDefinition IAttributeConfiguration.GaltenixAttributeKeyDefinition
        {
            get
            {
                // Unlike the public property, this returns the key's definition without converting
                // it to a DB attribute.
                return KeyAttributeDefinition == null ? null : KeyAttributeDefinition.GaltenixAttributeDefinition;
            }
        }

        public IExternalAttributeDefinition ExternalAttributeKeyDefinition
        {
            get { return KeyAttributeDefinition == null ? null : KeyAttributeDefinition.ExternalAttributeDefinition; }
        }

        public List<DbAttributeDefinition> AllGaltenixDbAttributes
        {
            get
            {
                if (!this.elementsBuilt)
                {
                    throw new InvalidOperationException("AttributeConfiguration must be built before using it");
                }
                // Flattens every element's DB attributes into one list; elements with no resolved
                // Galtenix definition add nothing.
                return Elements.SelectMany(e => e.GaltenixAttributeDefinition != null ? e.GaltenixAttributeDefinition.ToDbAttributes() : Enumerable.Empty<DbAttributeDefinition>()).ToList();
            }
        }
        IEnumerable<IAttributeDefinition> IAttributeConfiguration.AllGaltenixDbAttributes => this.AllGaltenixDbAttributes;
        IEnumerable<DbAttributeDefinition> IAttributeConfigurationExtended.AllGaltenixDbAttributes => this.AllGaltenixDbAttributes;

        public string ValidateErrorMsgs { get; private set; }

        public bool IsValid
        {
            // The build marks the configuration built even when it records errors, so validity
            // also needs an empty message string.
            get { return elementsBuilt && string.IsNullOrEmpty(ValidateErrorMsgs); }
        }

        public bool GetIsAvailableToCurrentUser(IUserPermission currentUser)
        {
            // Only a valid configuration qualifies. Admins see it even when AvailableToUsers is
            // false, and the user is checked only in that case.
            return IsValid && ((AvailableToUsers) || currentUser.IsAddonAdmin);
        }

        public IAttributeConfigurationElement CreateNewElement(IAttributeDefinition forGaltenixAttribute)
        {
            AttributeConfigurationElement newElement;
            // Ordinal prefix checks pick the element subclass: "dyn_rfp_" gives an Rds element,
            // "dyn_article_" an article element, and anything else or null the base element.
            if (forGaltenixAttribute != null && forGaltenixAttribute.StringId.StartsWith("dyn_rfp_", StringComparison.Ordinal))
            {
                newElement = new AttributeConfigurationRdsElement();
            }
            else if (forGaltenixAttribute != null && forGaltenixAttribute.StringId.StartsWith("dyn_article_", StringComparison.Ordinal))
            {
                newElement = new AttributeConfigurationArticleElement();
            }
            else
            {
                newElement = new AttributeConfigurationElement();
            }

            if (forGaltenixAttribute != null)
            {
                SetGaltenixAttributeToNewElement(forGaltenixAttribute, newElement);
            }
            // Links the element to this configuration's Id. The element is only added to Elements
            // and is not saved here.
            newElement.Configuration = Id;

            Elements.Add(newElement);

            return newElement;
        }

        public void CopyElementsFrom(IList<IAttributeConfigurationElement> elements, IAttributeConfigurationElementPersister elementPersister)
        {
            foreach (var element in elements)
            {
                // Each copy is saved through the persister before it joins Elements, unlike
                // CreateNewElement.
                var newAttributeConfigurationElement = CopyElement(element);

                elementPersister.Save(newAttributeConfigurationElement);
                Elements.Add(newAttributeConfigurationElement);
            }
        }

        public void ReBuild(IExternalAttributeManager manager)
        {
            // Clearing the flag first is what makes the build run, since BuildAndValidateElements
            // returns at once when already built.
            elementsBuilt = false;
            BuildAndValidateElements(manager);
        }

        public void BuildAndValidateElements(IExternalAttributeManager manager)
        {
            if (elementsBuilt)
            {
                return;
            }

            // Messages are reset so that errors from an earlier build are not carried over.
            ValidateErrorMsgs = string.Empty;

            // The list includes the manager's definitions plus the two date/time custom
            // definitions added by GetAvailableExternalAttributeDefinitions.
            var externalAttributes = GetAvailableExternalAttributeDefinitions(manager).ToList();
            foreach (var element in this.Elements)
            {
                element.ExternalSystemSupportsAttributeCreation = manager.SupportsAttributeCreation;

                var savedGaltenixAttributeKey = element.GaltenixAttributeId;
                // Resolves the Galtenix definition from the id stored on the element; when no
                // descriptor is found, the element keeps no definition.
                SetGaltenixAttributeToElementFromSavedKey(savedGaltenixAttributeKey, element);

                // External definitions are matched by StringId to the stored external id.
                // Unmatched elements are handed to the manager to deal with.
                var externalAttributeDefinition = externalAttributes.Find(attr => attr.StringId == element.ExternalAttributeId);

                if (externalAttributeDefinition != null)
                {
                    element.ExternalAttributeDefinition = externalAttributeDefinition;
                }
                else
                {
                    manager.HandleNotFoundExternalAttribute(element);
                }

            }

            // External attributes that no element references, compared with Equals, become the
            // not-linked list. Unused custom date attributes are included.
            this.notLinkedModelElements = externalAttributes.Where(attribute => !Elements.Any(elem => Equals(elem.ExternalAttributeDefinition, attribute))).ToList();

            // The key rule applies only to configurations without an ApplicableTo limitation that
            // need a key.
            if (!HasApplicableToLimitation && NeedsKey)
            {
                var keyElements =
                    Elements.Where(
                        elem => elem.Direction == AttributeConfigurationElementDirection.Key).ToArray();
                // Zero or several Key elements, for example two, append a localized error and
                // clear the cached key. Exactly one is cached.
                if (keyElements.Length != 1)
                {
                    ValidateErrorMsgs += Language.GetLang("LANG_ERROR_COLON_THE_CONFIGURATION_MUST_HAVE_ONE_AND_ONLY_ONE_KEY_ITEM") +
                                         Environment.NewLine;
                    this.keyConfigElement = null;
                }
                else
                {
                    this.keyConfigElement = keyElements.First();
                }
            }

            // One set is passed to every element's validator, so whatever one validation records
            // is visible to the following ones.
            var allLinkedGaltenixAttributeIds = new HashSet<string>();
            // Validations on each element. 
            foreach (var element in Elements)
            {
                var validator = new AttributeElementValidator(element, element.ExternalSystemSupportsAttributeCreation);

                string msg;
                if (!validator.Validate(allLinkedGaltenixAttributeIds, out msg))
                {
                    // Messages from all failing elements are concatenated after any key error.
                    ValidateErrorMsgs += msg;
                }
            }

            // Set even when errors were recorded; IsValid checks the messages separately.
            elementsBuilt = true;
        }

        ConfigMatchType ICanMatchToItemWithCategory.IsMatch(IHaveCategory externalItem)
        {

            // Matching an external item to this configuration is decided entirely by the
            // ApplicableTo identifiers.
            return ApplicableTo.IsMatch(externalItem);
        }

        public void SetGaltenixAttributeToNewElement(IAttributeDefinition attributeDefinition, IAttributeConfigurationElement element)
        {
            // The stored id is the definition's id, inverse-translated when a translator exists.
            // This mirrors the TranslateId call used when loading from a saved key.
            var persistableId = attributeDefinition.StringId;
            if (GaltenixConfigAttributeManager?.AttributeIdTranslator != null)
            {
                persistableId = GaltenixConfigAttributeManager.AttributeIdTranslator.InverseTranslateId(persistableId);
            }
            // Prefers the label from the manager's descriptor and falls back to the definition's
            // own label when the manager or descriptor is missing.
            var label = GaltenixConfigAttributeManager?.GetAttributeDescriptorForId(attributeDefinition.StringId)?.Label ?? attributeDefinition.Label;
            this.SetGaltenixAttributeDefinition(element, attributeDefinition, label, persistableId);
        }

        /// <summary>
        /// Lets subclasses set the key element that the build would normally choose.
        /// </summary>
        protected void UpdateKeyConfigElement(IAttributeConfigurationElement newKeyConfigElement)
        {
            this.keyConfigElement = newKeyConfigElement;
        }

        /// <summary>
        /// Lets subclasses mark the configuration as built or not without running the build.
        /// </summary>
        protected void UpdateElementsBuilt(bool built)
        {
            elementsBuilt = built;
        }

        private IAttributeConfigurationElement CopyElement(IAttributeConfigurationElement original)
        {
            // Copies only ids, labels and direction into a base element, whatever the original's
            // subclass. Definitions stay unresolved until the next build.
            return new AttributeConfigurationElement()
            {
                GaltenixAttributeId = original.GaltenixAttributeId,
                ExternalAttributeId = original.ExternalAttributeId,
                GaltenixAttributeLabel = original.GaltenixAttributeLabel,
                ExternalAttributeLabel = original.ExternalAttributeLabel,
                Direction = original.Direction,
                Configuration = Id
            };
        }

        private void SetGaltenixAttributeDefinition(IAttributeConfigurationElement elementToSetAt, 
            IAttributeDefinition attributeDefinition, string label, string idToSet)
        {
            (elementToSetAt as AttributeConfigurationElement)?.SetGaltenixAttributeDefinition(
                attributeDefinition, label,
                sourceAttribute => attributeDefinition != null && GaltenixConfigAttributeManager != null ? 
                    GaltenixConfigAttributeManager.GetImportAttribute(attributeDefinition) : 
                    Maybe<IImportAttribute>.Nothing,
                idToSet);
        }

        private IEnumerable<IExternalAttributeDefinition> GetAvailableExternalAttributeDefinitions(IExternalAttributeManager manager)
        {
            var attributes =
                manager.GetAllExternalAttributeDefinitions().Select(o => o).ToList();

            // Each custom definition computes its value when read, so the date reflects the moment
            // of synchronization rather than of the build.
            attributes.Add(new CustomAttributeDefinition(
                                "current-datetime-fromrevit",
                                Language.GetLang("LANG_CURRENT_DATE_AND_TIME"),
                                Language.GetLang("LANG_STATIC_VALUES"),
                                Language.GetLang("LANG_GETS_CURRENT_DATE_AND_TIME_WHEN_THE_SYNCRONIZATION_IS_PERFORMED"),
                                o => new ElementValue(DateTime.Now))
            );
            attributes.Add(new CustomAttributeDefinition(
                                "current-date-fromrevit",
                                Language.GetLang("LANG_CURRENT_DATE"),
                                Language.GetLang("LANG_STATIC_VALUES"),
                                Language.GetLang("LANG_GETS_CURRENT_DATE_WHEN_THE_SYNCRONIZATION_IS_PERFORMED"),
                                o => new ElementValue(DateTime.Now.ToShortDateString())
                ));

            return attributes;
        }

        private void SetGaltenixAttributeToElementFromSavedKey(string persistedId, IAttributeConfigurationElement element)
        {
            // The untranslated persisted id is kept for storage, while the translated id is used
            // only for the descriptor lookup.
            var idToSearch = persistedId;
            if (GaltenixConfigAttributeManager != null && GaltenixConfigAttributeManager.AttributeIdTranslator != null)
            {
                idToSearch = GaltenixConfigAttributeManager.AttributeIdTranslator.TranslateId(idToSearch);
            }
            var descriptor = GaltenixConfigAttributeManager?.GetAttributeDescriptorForId(idToSearch);
            if (descriptor != null)
            {
                // we use the persistedId as the key for the attributes we look up
                if (GaltenixConfigAttributeManager != null)
                {
                    SetGaltenixAttributeDefinition(element, descriptor.Attribute, descriptor.Label, persistedId);
                }
            }
        }

        private IIdentifierCollection CreateIdentifiers(IEnumerable<string> strings)
        {
            var identifiers = new List<IIdentifier>();
            foreach (var str in strings)
            {
                // A stored string "a#b" becomes an identifier with parts "a" and "b", and "a"
                // alone has a null second part. Strings with two or more '#' produce no
                // identifier.
                var separ = str.Split('#');
                if (separ.Length == 1)
                {
                    identifiers.Add(new StringIdentifier(separ[0], null));
                }
                else if (separ.Length == 2)
                {
                    identifiers.Add(new StringIdentifier(separ[0], separ[1]));
                }
            }
            return new IdentifierCollection(identifiers);
        }

        #region Implementation of IAttributeConfigurationPersisted

        bool IAttributeConfigurationPersisted.IsModified
        {
            // Exposes the base item's modified flag through the persisted-configuration interface.
            get { return IsModified; }
        }

        #endregion
    }
}
