/*
 * Links a selected ArchiCAD object to an article by opening the link-article dialog, and CanLink
 * accepts only ACObjectItem selections.
 */
using AddIns.Frontend.WPF.Common;
using Integration.Concepts.Model;
using Torvoza.Galtenix.ArchiCAD.Classes;
using Torvoza.Galtenix.ArchiCAD.Dialogs;

namespace Torvoza.Galtenix.ArchiCAD.Linking
{
    public class ObjectLinker : IElementLinker
    {
        private readonly ILinkArticleDialogService dialogService;

        public ObjectLinker(ILinkArticleDialogService dialogService)
        {
            this.dialogService = dialogService;
        }

        public bool CanLink(IExternalItem selection)
        {
            return selection is ACObjectItem;
        }

        public void Link(IExternalItem selection)
        {
            // Other selection types are ignored without error, and the dialog gets an empty string
            // and false, so nothing from the selection is passed to it.
            if (CanLink(selection))
            {
                dialogService.Show(string.Empty, false);
            }
        }
    }
}
