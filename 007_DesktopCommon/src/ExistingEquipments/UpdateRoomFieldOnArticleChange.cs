using System.Collections.Generic;
using Domain;
using Frontend.Controls.WPF.Property;
using Frontend.WPF.Property;
using Infrastructure.ORM.Attribute;

namespace Desktop.Common.ExistingEquipments
{
    /// <summary>
    /// Ties the existing equipment's room field to its article field: the room is picked among the
    /// occurrences of the article now chosen (SourceArticle), so another article clears a room
    /// chosen for the old one, and without an article the room field is read-only.
    /// </summary>
    public class UpdateRoomFieldOnArticleChange : IPropertyChangedAction
    {
        private bool readOnly;

        public UpdateRoomFieldOnArticleChange(IDisplayableAttributeDefinition articleDefinition, IDisplayableAttributeDefinition roomDefinition, ExistingEquipment item)
        {
            SourceDefinitions = new List<IDisplayableAttributeDefinition> { articleDefinition };
            TargetDefinition = roomDefinition;
            SourceArticle = item?.Article;
        }

        public IEnumerable<IDisplayableAttributeDefinition> SourceDefinitions { get; }

        public IDisplayableAttributeDefinition TargetDefinition { get; }

        public Article SourceArticle { get; private set; }

        /// <summary>Set by the provider when it builds the field (no article, rights, multi-edit).</summary>
        public bool PropertyShouldNowBeReadOnly
        {
            get => readOnly;
            set => readOnly = value;
        }

        /// <summary>The provider's reasons other than the article (rights, multi-edit): they stay whatever article is picked.</summary>
        public bool LockedRegardlessOfArticle { get; set; }

        public void SourceChanged(IProperty source, IProperty target, IEnumerable<IProperty> relatedProperties, bool isSaving, bool hasChanged)
        {
            if (isSaving || !hasChanged)
                return;

            SourceArticle = source.Value as Article;
            if (target != null)
            {
                // Cleared while still writable: the room's quantity belonged to the old article.
                target.Value = null;
            }
            readOnly = SourceArticle == null || LockedRegardlessOfArticle;
            target?.RefreshReadOnly();
        }

        public void PropertyHasBeenLoaded(IProperty target, IEnumerable<IProperty> relatedProperties)
        {
            target?.RefreshReadOnly();
        }
    }
}
