/*
 * Builds the property layout for creating an item as one group, with rows in a fixed order and the
 * price rows present only when the user may see prices. The getter makes a new mapper, group and
 * collection on every read, so nothing is cached. The permission and the writable responsibilities
 * are therefore read again each time the layout is requested.
 */
using System.Linq;
using Desktop.Common.Property;
using Domain;
using Frontend.Controls.WPF.Property;
using Frontend.Infrastructure;
using Infrastructure.Data;
using Infrastructure.Property.Model;
using IArticleDisplayablePropertyMapperSettings = Domain.Services.IArticleDisplayablePropertyMapperSettings;

namespace Desktop.Articles.Commands
{
    /// <summary>
    /// The new-item dialog's fields: name, BIM id, price and price reference (for users who may see
    /// prices), ASE beside to-be-modelled, responsibility (one of those the user may write) and
    /// budget group.
    /// </summary>
    public class NewArticleDialogDataProvider : SingleItemDialogDataProvider<Article>
    {
        private readonly IUserPermission userPermission;
        private readonly IArticleDisplayablePropertyMapperSettings settings;

        public NewArticleDialogDataProvider(Article item, IDisplayablePropertiesProvider provider, IUserPermission userPermission,
            ISqlExecuter executer, IArticleDisplayablePropertyMapperSettings settings)
            : base(item, provider, executer)
        {
            this.userPermission = userPermission;
            this.settings = settings;
        }

        public override IDisplayablePropertiesGroupCollection PropertiesGroupCollection
        {
            get
            {
                var mapper = LegacyItemPropertyMapperFactory.Create<Article>();
                // The group takes its heading from the Name property's category, so every row
                // below appears under that one category whatever its own.
                var baseGroup = new DisplayablePropertiesGroup(mapper.GetProperty(x => x.Name).AsDisplayableAttributeDefinition().Category);
                baseGroup.AddRow(mapper.GetProperty(x => x.Name));
                baseGroup.AddRow(mapper.GetProperty(x => x.BimId));
                if (userPermission.CanSeePrice)
                {
                    baseGroup.AddRow(mapper.GetProperty(x => x.Price));
                    baseGroup.AddRow(mapper.GetProperty(x => x.PriceReference));
                }
                // Passing two properties to one AddRow call puts them in the same row.
                baseGroup.AddRow(mapper.GetProperty(x => x.Ase), mapper.GetProperty(x => x.ToBeModeled));

                // The responsibility row is a proxy with its own ValueChoices, filled from the
                // current user's writable responsibilities. Cast<object> is needed because
                // ValueChoices takes object entries, and an empty settings list leaves the row
                // with no choices.
                var responsibility = mapper.GetProperty(x => x.Responsibility).AsProxy();
                responsibility.ValueChoices = settings.WritableResponsibilitiesForCurrentUser.Cast<object>().ToList();
                baseGroup.AddRow(responsibility);
                baseGroup.AddRow(mapper.GetProperty(x => x.BudgetGroup));

                var collection = new DisplayablePropertiesGroupCollection();
                collection.AddGroup(baseGroup);
                return collection;
            }
        }
    }
}
