/*
 * Offers article-swap menu items for the occurrences currently selected in the mediator. The
 * swapper decides which kind of options apply. Suggestions become one item per suggested article,
 * and Specification gives one item that opens an article dialog. Both gives the suggestions, then
 * a parameterless item, then the dialog item. Picking an article runs SwapArticle, which swaps and
 * saves each occurrence through the mediator's Edit and then publishes a global refresh. The
 * enabled state follows focus and selection, and the constructor's handlers re-raise it, just as
 * in the move provider.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Desktop.Common.CommonDialogs;
using Desktop.Common.Commands.StaticRules;
using Desktop.Common.Events;
using Desktop.Common.Toolbar.Controls;
using Domain;
using Domain.Services;
using Frontend.Controls.WPF.ContextMenu;
using Frontend.Infrastructure.Commands;
using Frontend.Infrastructure.Notification;
using Infrastructure.Data;
using Infrastructure.Extensions;
using Infrastructure.ORM;
using Infrastructure.ORM.Persistence;
using Languages;

namespace Desktop.Common.Occurrences.Providers
{
    /// <summary>
    /// menuitem provider that is used to create commands for switching the article for an occurrence
    /// </summary>
    public class SwapArticleMenuItemProvider : MenuItemProviderBase, ISwapArticleMenuItemProvider
    {
        private readonly IArticleSwapper swapper;
        private readonly HasAtLeastLimitedEquipmentPermission permission;
        /// <summary>
        /// The dialogs are only created when the choose-article command actually runs, because
        /// Value is read inside the command delegate.
        /// </summary>
        private readonly Lazy<ICommonArticleDialogs> articleDialogs;
        private readonly ISqlExecuter sqlExecuter;
        private readonly Mediator scope;

        public SwapArticleMenuItemProvider(Mediator scope,
                                    IArticleSwapper swapper,
                                    HasAtLeastLimitedEquipmentPermission permission,
                                    Lazy<ICommonArticleDialogs> articleDialogs,
                                    ISqlExecuter sqlExecuter)
        {
            this.scope = scope;
            this.swapper = swapper;
            this.permission = permission;
            this.articleDialogs = articleDialogs;
            this.sqlExecuter = sqlExecuter;

            this.scope.For<Occurrence>().Selection.Changed.After += selection => this.RaiseIsEnabledChanged();
            this.scope.Focus.Changed += e => this.RaiseIsEnabledChanged();
        }

        public override bool CanBeVisible => this.permission.HasPermission;

        public override bool IsEnabled
        {
            get
            {
                if (!(this.scope.Focus.GetFocusedEntityType() == typeof(Occurrence)))
                {
                    return false;
                }

                return this.scope.For<Occurrence>().Selection.Get().Any();
            }
        }

        /// <summary>
        /// The selection is read when the items are built. Each command later acts on that captured
        /// set, even if the selection changes afterwards.
        /// </summary>
        protected override IList<object> GetMenuItems()
        {
            var occurrences = this.scope.For<Occurrence>().Selection.Get();
            return this.GetSwapMenuItems(occurrences);
        }

        private IList<object> GetSwapMenuItems(IEnumerable<Occurrence> occurrences)
        {
            var menuItems = new List<ContextMenuItemViewModel>();

            // An IList is reused as it is; any other sequence is copied once. The same list goes
            // to the swapper and is captured by every command.
            IList<Occurrence> occs = occurrences as IList<Occurrence> ?? occurrences.ToList();

            var swapOptions = this.swapper.GetSwapOptionFor(occs);
            switch (swapOptions)
            {
                case SwapOptions.Specification:
                    menuItems.Add(this.CreateSwapToAnyMenuItem(occs));
                    break;
                case SwapOptions.Suggestions:
                    this.swapper.GetSuggestions(occs, swapOptions)
                        .ToList()
                        .ForEach(article => menuItems.Add(this.CreateSwapSuggestionMenuItem(occs, article)));
                    break;
                case SwapOptions.Both:
                    this.swapper.GetSuggestions(occs, swapOptions)
                        .ToList()
                        .ForEach(article => menuItems.Add(this.CreateSwapSuggestionMenuItem(occs, article)));

                    menuItems.Add(new ContextMenuItemViewModel());
                    menuItems.Add(this.CreateSwapToAnyMenuItem(occs));
                    break;
                // Any other SwapOptions value produces no items at all.
                default:
                    return new List<object>();
            }

            return menuItems.Cast<object>();
        }

        private ContextMenuItemViewModel CreateSwapSuggestionMenuItem(IEnumerable<Occurrence> occurrences, Article article)
        {
            // The label reads as "number - name". The command captures both the occurrences and
            // this article, so clicking it swaps all of them to that article.
            return new ContextMenuItemViewModel($"{article.Number} - {article.Name}", DelegateCommand.Create(() => this.SwapArticle(occurrences, article)))
                                    {
                                        Icon = "ArticleIcon"
                                    };
        }

        private ContextMenuItemViewModel CreateSwapToAnyMenuItem(IEnumerable<Occurrence> occurrences)
        {
            return new ContextMenuItemViewModel(Language.GetLang("LANG_CHOOSE_ARTICLE"),
                                    DelegateCommand.Create(() => this.articleDialogs.Value.SelectSingleArticleWithLimitedPermission(article => this.SwapArticle(occurrences, article))))
                                    {
                                        Icon = "ArticleIcon"
                                    };
        }

        /// <summary>
        /// A new persister is built on every call, using the Occurrence mapper and the SQL
        /// executer.
        /// </summary>
        private void SwapArticle(IEnumerable<Occurrence> occurrences, Article articleToSwapTo)
        {
            var persister = new DbItemPersisterBase<Occurrence>(DbItemMapperManager.GetInstance<Occurrence>(), this.sqlExecuter);
            // Each occurrence is swapped in memory first and then saved, so the saved row carries
            // the new article. The action returns the result of Save.
            Func<Occurrence, bool> persistAction = o =>
            {
                this.swapper.Swap(o, articleToSwapTo);
                return persister.Save(o);
            };

            // Edit.Execute receives a list copy of the captured occurrences together with the
            // swap-and-save action.
            this.scope.For<Occurrence>().Edit.Execute(occurrences.ToList(), persistAction);


            // The refresh event is published only after Execute returns, so listeners reload once
            // the edits have been made.
            Messenger.GlobalMessenger.Publish(new RefreshOccurrencesEvent(true));
        }
    }
}
