/*
 * Feeds the property dialog for a single article that is being created, with an empty title and
 * focus on the first editable field. The group collection lists Name, BimId, Responsibility and a
 * Level field. The Level field shows the level as NumberAndName and changes it through a
 * SetArticleLevelCommand on the given mediator. Each member that needs an
 * ArticleDisplayablePropertiesProvider creates its own one over the same article instance that was
 * passed in.
 */
using System.Collections.Generic;
using Desktop.Common.Notification;
using Desktop.Common.Property;
using Domain;
using Frontend.Controls.WPF.Property;
using Infrastructure.Data;
using Infrastructure.ORM;
using Infrastructure.ORM.Attribute;
using Infrastructure.ORM.Property.Mapper;
using Infrastructure.Property.Model;
using Torvoza.Galtenix.Language;
using Torvoza.Galtenix.ORM;
using SYVARO.Commands.Articles;
using SYVARO.PropertyPane.Provider.DbParametricItem;

namespace SYVARO.Articles.Dialogs.AddItem
{
    public class NewArticlePropertyDialogDataProvider : IPropertyDialogDataProvider
    {
        private readonly Mediator scope;
        private readonly Article newArticle;

        public NewArticlePropertyDialogDataProvider(Mediator scope, Article newArticle)
        {
            this.scope = scope;
            this.newArticle = newArticle;
        }

        public bool IsMultiEdit { get { return false; } }
        public string Title { get { return string.Empty; } }
        public bool FocusFirstEditable { get { return true; } }

        /// <summary>
        /// Built anew on each read, with a fresh provider and mapper; only these four definitions
        /// appear, in this order.
        /// </summary>
        public IDisplayablePropertiesGroupCollection PropertiesGroupCollection
        {
            get
            {
                var provider = new ArticleDisplayablePropertiesProvider(scope, newArticle);
                var mapper = Frontend.Infrastructure.LegacyItemPropertyMapperFactory.Create<Article>();
                var list = new List<IDisplayablePropertyDefinition>
                    {
                        mapper.GetProperty(x => x.Name),
                        mapper.GetProperty(x => x.BimId),
                        mapper.GetProperty(x => x.Responsibility),
                        provider.DisplayablePropertyBuilder.GetCommandAttribute(
                                x => x.Level, 
                                mapper,
                                Language.GetLang("LANG_TYPE_GROUP"),
                                Language.GetLang("LANG_CODING"),
                                new SetArticleLevelCommand(scope),
                                level => level.NumberAndName)
                    };

                return DisplayablePropertiesGroupCollection.CreateFromDefinitions(list);
            }
        }

        /// <summary>
        /// Returns a different provider instance from the one used in PropertiesGroupCollection,
        /// though both wrap newArticle.
        /// </summary>
        public IEnumerable<IDisplayablePropertiesProvider> GetDisplayablePropertiesProviders()
        {
            return new List<IDisplayablePropertiesProvider>
                {
                    new ArticleDisplayablePropertiesProvider(scope, newArticle)
                };
        }

        public IEnumerable<DbParametricItem> GetEntitiesForDisplay()
        {
            return new List<DbParametricItem> { newArticle };
        }

        /// <summary>
        /// Does nothing, unlike ArticlePropertyDialogDataProvider, which reloads the attribute
        /// values of an existing article through DbItemMapperBuilder.
        /// </summary>
        public void EnsureAllDataIsLoaded()
        {
        }
    }
}
