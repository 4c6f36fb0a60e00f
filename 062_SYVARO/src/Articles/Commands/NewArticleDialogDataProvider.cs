/*
 * Supplies the new-article dialog with the item, a displayable properties provider built from
 * scope and item, and a SqlExecuter. It replaces the property layout with one group whose category
 * is taken from the Name property. Rows are added in a fixed order, from Name down to BudgetGroup.
 */
using Desktop.Common.Notification;
using Desktop.Common.Property;
using Domain;
using Frontend.Controls.WPF.Property;
using Infrastructure.Data;
using Infrastructure.ORM;
using Infrastructure.Property.Model;
using Torvoza.Galtenix.Library;
using ItemPropertyMapperFactory = Infrastructure.ORM.Property.Mapper.ItemPropertyMapperFactory;

namespace SYVARO.Articles.Commands
{
    public class NewArticleDialogDataProvider : SingleItemDialogDataProvider<Article>
    {
        public NewArticleDialogDataProvider(Mediator scope, Article item) : 
            base(item, new SYVARO.PropertyPane.Provider.DbParametricItem.ArticleDisplayablePropertiesProvider(scope, item), new SqlExecuter())
        {
        }

        public override IDisplayablePropertiesGroupCollection PropertiesGroupCollection
        {
            get
            {
                // A new mapper, group and collection are built on every read of this property, so
                // each caller gets its own collection.
                var mapper = Frontend.Infrastructure.LegacyItemPropertyMapperFactory.Create<Article>();

                DisplayablePropertiesGroup baseGroup = new DisplayablePropertiesGroup(mapper.GetProperty(x => x.Name).Category);
                baseGroup.AddRow(mapper.GetProperty(x => x.Name));
                baseGroup.AddRow(mapper.GetProperty(x => x.BimId));
                baseGroup.AddRow(mapper.GetProperty(x => x.Price));
                baseGroup.AddRow(mapper.GetProperty(x => x.PriceReference));
                // Ase and ToBeModeled are passed together in one AddRow call, unlike every other
                // row here.
                baseGroup.AddRow(mapper.GetProperty(x => x.Ase), mapper.GetProperty(x => x.ToBeModeled));
                baseGroup.AddRow(mapper.GetProperty(x => x.Responsibility));
                baseGroup.AddRow(mapper.GetProperty(x => x.BudgetGroup));

                var collection = new DisplayablePropertiesGroupCollection();
                collection.AddGroup(baseGroup);

                return collection;
            }
        }
    }
}
