/*
 * Opens the multiple-article selection dialog by publishing a RequestSelectMultipleArticlesDialog
 * on the global messenger. The tree parameters come from the factory, and when an article level id
 * is present a pre-populated list of that level's articles is added. The three overloads differ in
 * whether the equipment list type comes from a category and whether a level id is passed.
 */
using System.Collections.Generic;
using Desktop.Common.Lists;
using Desktop.Common.Search;
using static Frontend.Infrastructure.Notification.Messenger;
using Domain;
using System.Linq;
using Desktop.Common.Events;
using Domain.Services.EquipmentLists;
using IItemCache = Domain.Services.IItemCache;

namespace Desktop.Rooms.Services
{
    public class AddOccurrenceDialogService : IAddOccurrenceDialogService
    {
        private readonly IAddOccurrenceDialogParameterFactory parameterFactory;
        private readonly IItemCache itemCache;

        public AddOccurrenceDialogService(IAddOccurrenceDialogParameterFactory parameterFactory,
                                          IItemCache itemCache)
        {
            this.parameterFactory = parameterFactory;
            this.itemCache = itemCache;
        }

        /// <summary>
        /// Nothing is published when the cache has no equipment list type with the category's type
        /// id.
        /// </summary>
        public void ShowAddOccurrenceDialog(EquipmentListCategory category, System.Action<IList<Article>> onOkAction)
        {
            var parameters = this.parameterFactory.BuildSearchAndTreeViewParameters(category);
            var equipmentListType = this.itemCache.Items<EquipmentListType>().FirstOrDefault(elt => elt.Id == category.EquipmentListTypeId);

            if (equipmentListType == null)
            {
                return;
            }

            var dialog = GetOptions(category.ArticleLevelId, equipmentListType);

            // Only this overload also hands the category's level id to the message as a fifth
            // argument.
            var msg = new RequestSelectMultipleArticlesDialog(onOkAction, parameters, new List<Article>(), dialog, category.ArticleLevelId);
            GlobalMessenger.Publish(msg);
        }

        public void ShowAddOccurrenceDialog(System.Action<IList<Article>> onOkAction, EquipmentListType equipmentListType)
        {
            var parameters = this.parameterFactory.BuildSearchAndTreeViewParameters(equipmentListType);
            // No level id is involved here, so the pre-populated list passed is null.
            var msg = new RequestSelectMultipleArticlesDialog(onOkAction, parameters, new List<Article>(), null);
            GlobalMessenger.Publish(msg);
        }

        public void ShowAddOccurrenceDialog(System.Action<IList<Article>> onOkAction, EquipmentListType equipmentListType, int? articleLevelId)
        {
            var parameters = this.parameterFactory.BuildSearchAndTreeViewParameters(equipmentListType);
            
            var dialog = GetOptions(articleLevelId, equipmentListType);
            

            var msg = new RequestSelectMultipleArticlesDialog(onOkAction, parameters, new List<Article>(), dialog);
            GlobalMessenger.Publish(msg);
        }

        /// <summary>
        /// Null without a level id, and also when the factory cannot find the level or its name.
        /// </summary>
        private NamedEntityParameters<Article> GetOptions(int? levelId, EquipmentListType equipmentListType)
        {
            if (levelId.HasValue)
            {
                return this.parameterFactory.BuildPrePopulatedListParameters(levelId, equipmentListType);
            }

            return null;
        }
    }
}
