/*
 * Supplies the context-menu entries for swapping the article of the selected occurrences.
 * Visibility follows the user's equipment rights, and the enabled state follows the swapper's
 * option for the current selection. MenuItems asks the swapper again and builds suggestion
 * entries, a choose-any entry that opens an article dialog, or both with an empty item between
 * them. Choosing an entry edits and saves each occurrence through the scope's edit command and
 * then publishes a refresh event.
 */
namespace SYVARO.Occurrences.Commands
{
    using System.Collections;
    using System.Collections.Generic;
    using System.Collections.ObjectModel;
    using System.Linq;

    using Desktop.Common.Events;
    using Desktop.Common.Notification;
    using Desktop.Common.Toolbar.Controls;

    using Domain;
    using Domain.Services;

    using Frontend.Controls.WPF.ContextMenu;
    using Frontend.WPF.Framework.Interaction;

    using Infrastructure.ORM.Persistence;

    using Torvoza.Galtenix.Language;
    using Messenger = Frontend.Infrastructure.Notification.Messenger;

    public class SwapArticleMenuItemProvider : IMenuItemProvider
    {
        private readonly Mediator scope;
        private readonly IUser user;
        private readonly IArticleSwapper swapper;

        public SwapArticleMenuItemProvider(Mediator scope, IUser user, IArticleSwapper swapper)
        {
            this.scope = scope;
            this.user = user;
            this.swapper = swapper;
        }

        public bool CanBeVisible
        {
            get
            {
                // Visible only when EquipmentRights is 2 or lower; higher values hide the entry.
                return user.EquipmentRights <= 2;
            }
        }

        public bool IsEnabled
        {
            get
            {
                // The focused entity type is checked first, so the selection is read only when
                // occurrences have focus.
                if (scope.Focus.GetFocusedEntityType() != typeof(Occurrence))
                {
                    return false;
                }

                ReadOnlyCollection<Occurrence> result = scope.For<Occurrence>().Selection.Get();

                // Only these three options enable the entry; any other option returned by the
                // swapper disables it.
                switch (swapper.GetSwapOptionFor(result))
                {
                    case SwapOptions.Any:
                    case SwapOptions.Suggestions:
                    case SwapOptions.SuggestionsWithAny:
                        return true;
                    default:
                        return false;
                }
            }
        }

        public Infrastructure.Notification.WeakEvent IsEnabledChanged { get; set; } = new Infrastructure.Notification.WeakEvent();

        public bool IsForReports
        {
            get
            {
                return false;
            }
        }

        public IList<object> MenuItems
        {
            get
            {
                ReadOnlyCollection<Occurrence> result = scope.For<Occurrence>().Selection.Get();
                // Null when the selection has no usable swap option, because GetSwapMenuItems
                // returns null. The null-conditional operator passes that null through instead of
                // building an empty list.
                return this.GetSwapMenuItems(result)?.Cast<object>().ToList();
            }
        }

        private IList GetSwapMenuItems(IEnumerable<Occurrence> occurrences)
        {
            var menuItems = new List<ContextMenuItemViewModel>();

            // The sequence is materialised once, so the swapper and every menu item closure see
            // the same list.
            IList<Occurrence> occs = occurrences as IList<Occurrence> ?? occurrences.ToList();
            SwapOptions swapOption = swapper.GetSwapOptionFor(occs);
            switch (swapOption)
            {
                case SwapOptions.Any:
                    menuItems.Add(CreateSwapToAnyMenuItem(occs));
                    break;
                case SwapOptions.Suggestions:
                    // One entry is added per suggested article, in the order the swapper returns
                    // them.
                    swapper.GetSuggestions(occs).ToList().ForEach((article) => menuItems.Add(CreateSwapSuggestionMenuItem(occs, article)));
                    break;
                case SwapOptions.SuggestionsWithAny:
                    swapper.GetSuggestions(occs).ToList().ForEach((article) => menuItems.Add(CreateSwapSuggestionMenuItem(occs, article)));
                    // An item built without label or command sits between the suggestions and the
                    // choose-any entry.
                    menuItems.Add(new ContextMenuItemViewModel());
                    menuItems.Add(CreateSwapToAnyMenuItem(occs));
                    break;
                default:
                    // Returning null rather than an empty list is how MenuItems learns there is
                    // nothing to show.
                    return null;
            }

            return menuItems;
        }

        private ContextMenuItemViewModel CreateSwapSuggestionMenuItem(IEnumerable<Occurrence> occurrences, Article article)
        {
            // The label joins number and name; for example, number 1234 and name Tile give "1234 -
            // Tile".
            return new ContextMenuItemViewModel(string.Format("{0} - {1}", article.Number, article.Name),
                    DelegateCommand.Create(() => SwapArticle(occurrences, article)));
        }

        private ContextMenuItemViewModel CreateSwapToAnyMenuItem(IEnumerable<Occurrence> occurrences)
        {
            return new ContextMenuItemViewModel(
                   Language.GetLang("LANG_CHOOSE_ARTICLE"),
                   DelegateCommand.Create(
                        () =>
                            {
                                // The dialog calls back with the picked article, which then takes
                                // the same SwapArticle path as a suggestion.
                                Dialogs.ArticleSingleWithLimitedPermissions(
                                this.scope.Views.DialogOwner,
                                article => SwapArticle(occurrences, article),
                                this.user,
                                true,
                                null);
                            }));
        }

        private void SwapArticle(IEnumerable<Occurrence> occurrences, Article articleToSwapTo)
        {
            // One persister, built with a null argument, is shared by every save in this call.
            var persister = new DbItemPersister<Occurrence>(null);

            foreach (Occurrence occurrence in occurrences.ToList())
            {
                // Each occurrence goes to the edit command on its own in a one-element array. The
                // lambda swaps the article, saves, and returns the save result.
                scope.For<Occurrence>().Edit.Execute(new Occurrence[] { occurrence }, o =>
                    {
                        swapper.Swap(o, articleToSwapTo);
                        return persister.Save(o);
                    });
            }

            // Published once, after all the edits, with true to ask listeners to reload
            // occurrences.
            Messenger.GlobalMessenger.Publish(new RefreshOccurrencesEvent(true));
        }
    }
}
