/*
 * Asks the user how to treat child articles before a set of articles is removed. ShowDialog first
 * asks the remove-from-parent service whether the articles contain children, and if not it returns
 * DoNothing without showing anything. Otherwise it opens a task dialog over the main window with
 * three localized command buttons and turns the clicked button's index into a result value for the
 * caller.
 */
namespace Desktop.Articles.Commands
{
    using System.Collections.Generic;

    using Domain;
    using Domain.Services;

    using Frontend.Infrastructure;
    using Frontend.WPF.Dialogs;

    using TaskDialogInterop;

    public class ResolveChildrenStatusTaskDialogService : IResolveChildrenStatusTaskDialogService
    {
        public IRemoveChildrenFromParentService RemoveFromParentService { get; }

        public ResolveChildrenStatusTaskDialogService(IRemoveChildrenFromParentService removeFromParentService)
        {
            this.RemoveFromParentService = removeFromParentService;
        }

        public ResolveChildrenStatusTaskDialogServiceResult ShowDialog(IList<Article> articles)
        {
            if (!this.RemoveFromParentService.ContainsChildren(articles))
            {
                return ResolveChildrenStatusTaskDialogServiceResult.DoNothing;
            }

            // Button order matters: the switch below maps results by position, so index 0 must
            // stay disconnect and index 2 cancel.
            var buttons = new List<string>
            {
                Languages.Language.GetLang("LANG_DISCONNECT_ALL_CHILD_ITEMS_FROM_PARENT_ITEM"),
                Languages.Language.GetLang("LANG_DELETE_ALL_PARENT_AND_CHILD_ITEMS"),
                Languages.Language.GetLang("LANG_CANCEL")
            };

            var options = new TaskDialogOptions
            {
                Owner = GaltenixClient.Current.MainWindow,
                Title = Languages.Language.GetLang("LANG_WARNING"),
                MainIcon = VistaTaskDialogIcon.None,
                MainInstruction = Languages.Language.GetLang("LANG_DELETE_ITEM_WITH_CHILDREN_INFO"),
                CommandButtons = buttons.ToArray(),
                DefaultButtonIndex = 2 // Cancel
            };

            // The result carries the user's choice as a command-button index.
            var result = new WpfUtilWrapper().ShowDialog(options);

            switch (result.CommandButtonResult)
            {
                case 0: // Disconnect children
                    {
                        return ResolveChildrenStatusTaskDialogServiceResult.DisconnectChildArticles;
                    }
                case 1: // Delete parent and children
                    {
                        return ResolveChildrenStatusTaskDialogServiceResult.DoNothing;
                    } 
                // Index 2, and any other value not matched above, yields Cancel.
                default: // Cancel
                    {
                        return ResolveChildrenStatusTaskDialogServiceResult.Cancel;
                    }
            }
        }
    }
}
