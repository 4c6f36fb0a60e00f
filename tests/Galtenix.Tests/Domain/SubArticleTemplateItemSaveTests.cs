using System.Linq;
using Domain;
using Galtenix.Tests.Infrastructure;
using Infrastructure.Data;
using Infrastructure.ORM;
using Infrastructure.ORM.Persistence;
using Xunit;

namespace Galtenix.Tests.Domain
{
    // Sub-items and template items are found again by the columns that name their row: a sub-item by its
    // parent and sub article, a template item by its template, article and quantity row.
    [Collection(ConfigureCollection.Name)]
    public sealed class SubArticleTemplateItemSaveTests : System.IDisposable
    {
        private readonly DomainServiceKernel services = new DomainServiceKernel();

        public void Dispose() => services.Dispose();

        // A sub-item saved as 006's CreateSubCommand saves it, edited through ShowSubArticlePropertiesCommand's
        // MultiDbItemPersister, then deleted through the plain persister.
        [Fact]
        public void A_saved_sub_item_is_updated_and_deleted()
        {
            var desk = services.Save(new Article { Name = "Desk" });
            var leg = services.Save(new Article { Name = "Leg" });
            var mapper = DbItemMapperManager.GetInstance<SubArticle>();
            var persister = new DbItemPersisterBase<SubArticle>(mapper, services.Get<ISqlExecuter>());
            var sub = new SubArticle { Parent = desk, Sub = leg, Quantity = 1, CalculateQuantity = true };
            Assert.True(persister.Save(sub));
            var where = $"FROM article_sub_article WHERE parent_id = {desk.Id} AND sub_id = {leg.Id}";

            sub.Quantity = 4;
            Assert.True(new MultiDbItemPersister<SubArticle>(mapper, services.Get<ISqlExecuter>()).Save(new[] { sub }));
            Assert.Equal(4, services.Scalar("SELECT quantity " + where));

            Assert.True(persister.Delete(sub));
            Assert.Equal(0L, services.Scalar("SELECT count(*) " + where));
        }

        // A template item saved as 013's CreateTemplateOccurrenceService makes it gets its quantity row id; its
        // quantity edited and saved through IDbItemPersister<TemplateOccurrence> changes that row only, not the
        // copy of it that a copied template (copy_standard_room) holds.
        [Fact]
        public void A_template_items_quantity_is_saved()
        {
            var office = services.Save(new RoomTemplate { RoomFunctionNumber = "S1", Name = "Office" });
            var persister = services.Get<IDbItemPersister<TemplateOccurrence>>();
            var item = new TemplateOccurrence { Article = services.Save(new Article { Name = "Chair" }), RoomTemplate = office, Quantity = 2 };
            Assert.True(persister.Save(item));
            Assert.NotNull(item.QuantityId);
            var copy = services.Scalar($"SELECT copy_standard_room({office.Id})");

            item.Quantity = 5;
            Assert.True(persister.Save(item));

            Assert.Equal(5, services.Scalar($"SELECT quantity FROM article_std_room_quantity WHERE room_id = {office.Id}"));
            Assert.Equal(2, services.Scalar($"SELECT quantity FROM article_std_room_quantity WHERE room_id = {copy}"));
        }
    }
}
