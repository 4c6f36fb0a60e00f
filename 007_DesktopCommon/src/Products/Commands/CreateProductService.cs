/*
 * Builds and shows the dialog that decides which occurrences a product is assigned to. Each public
 * method enumerates three assignment options for an article or an occurrence selection and wraps
 * each in an OptionWrapper. It then appends a Cancel wrapper flagged as cancelled whose delegate
 * returns null. The list goes, with a header and an article-specific description, to the
 * choose-an-option dialog, and the wrapper it returns is passed back.
 */
namespace Desktop.Common.Products.Commands
{
    #region using directives

    using System;
    using System.Collections.Generic;
    using System.Linq;
    using Desktop.Common.Dialogs;
    using Desktop.Common.Dialogs.Product;
    using Desktop.Common.Extensions;
    using Infrastructure.Data;
    using Frontend.Infrastructure;
    using Infrastructure.Extensions;
    using Languages;

    #endregion

    public class CreateProductService : ICreateProductService
    {
        private readonly ISqlExecuterWithParams executer;
        private readonly GetMainWindow getMainWindow;
        private readonly IChooseAnOptionFromDialog chooseAnOptionFromDialog;

        public CreateProductService(ISqlExecuterWithParams executer,
            GetMainWindow getMainWindow,
            IChooseAnOptionFromDialog chooseAnOptionFromDialog)
        {
            this.executer = executer;
            this.getMainWindow = getMainWindow;
            this.chooseAnOptionFromDialog = chooseAnOptionFromDialog;
        }

        public OptionWrapper ShowCreateProductForArticleDialog(Domain.Article selectedArticle)
        {
            // Article options: assign to occurrences without a product, to all occurrences of the
            // article, or to none, followed by Cancel.
            var options =
                this.GetAssignProductOptionsForArticle(this.executer, selectedArticle)
                    .ToList()
                    .Select(x => new OptionWrapper(false, x.Description, () => x.Method))
                    .Concat(new[]
                    {
                        new OptionWrapper(true, Language.GetLang("LANG_CANCEL"), () => null),
                    });

            // Each tuple pairs the text shown in the dialog with its wrapper, so the choice maps
            // straight back to an OptionWrapper.
            return
                this.chooseAnOptionFromDialog.Choose(this.getMainWindow(),
                    Language.GetLang("LANG_ASSIGN_PRODUCT_HEADER"),
                    Language.GetLang("LANG_ASSIGN_PRODUCT_DESCRIPTION").FormatWith(selectedArticle.NumberAndName),
                    options
                        .Select(x => Tuple.Create(x.Description, x)));
        }

        public OptionWrapper ShowCreateProductForOccurrenceDialog(Domain.Article article, IEnumerable<Domain.Occurrence> selectedOccurrences)
        {
            // The occurrence selection is turned into a list once and shared by both options that
            // take occurrences.
            var options =
                this.GetAssignProductOptionsForOccurrence(this.executer, article, selectedOccurrences.AsList())
                    .ToList()
                    .Select(x => new OptionWrapper(false, x.Description, () => x.Method))
                    .Concat(new[]
                    {
                        new OptionWrapper(true, Language.GetLang("LANG_CANCEL"), () => null),
                    });

            return
                this.chooseAnOptionFromDialog.Choose(this.getMainWindow(),
                    Language.GetLang("LANG_ASSIGN_PRODUCT_HEADER"),
                    Language.GetLang("LANG_ASSIGN_PRODUCT_DESCRIPTION").FormatWith(article.NumberAndName),
                    options
                        .Select(x => Tuple.Create(x.Description, x)));
        }

        /// <summary>
        /// An iterator, so the three options are built only when enumerated; the caller's ToList
        /// builds them once, in this order, which is their order in the dialog before Cancel.
        /// </summary>
        private IEnumerable<IAssignProductToOccurrencesOption> GetAssignProductOptionsForOccurrence(ISqlExecuterWithParams sqlExecutor, Domain.Article article, IList<Domain.Occurrence> occurrences)
        {
            yield return new Option
            {
                Description = Language.GetLang("LANG_ASSIGN_PRODUCT_SELECTED_OCCURRENCES"),
                Method = new AssignToSpecificOccurrences(sqlExecutor, occurrences)
            };
            yield return new Option
            {
                Description = Language.GetLang("LANG_ASSIGN_PRODUCT_ALL_WITH_NO_PRODUCT"),
                Method = new AssignToOccurrencesWithoutProductForItem(sqlExecutor, article, occurrences)
            };
            yield return new Option
            {
                Description = Language.GetLang("LANG_ASSIGN_PRODUCT_ALL"),
                Method = new AssignToAllOccurrencesOfItem(sqlExecutor, article)
            };
        }

        /// <summary>
        /// Unlike the occurrence variant, the first option gets no occurrence list and the last
        /// assigns to none instead of to all occurrences.
        /// </summary>
        private IEnumerable<IAssignProductToOccurrencesOption> GetAssignProductOptionsForArticle(ISqlExecuterWithParams sqlExecutor, Domain.Article article)
        {
            yield return new Option
            {
                Description = Language.GetLang("LANG_ASSIGN_PRODUCT_ALL_WITH_NO_PRODUCT"),
                Method = new AssignToAllWithoutProductForItem(sqlExecutor, article)
            };
            yield return new Option
            {
                Description = Language.GetLang("LANG_ASSIGN_PRODUCT_ALL"),
                Method = new AssignToAllOccurrencesOfItem(sqlExecutor, article)
            };
            yield return new Option
            {
                Description = Language.GetLang("LANG_ASSIGN_PRODUCT_ALL_NONE"),
                Method = new AssignToNone()
            };
        }

        /// <summary>
        /// Carries one description and assignment method out of the iterators; the public methods
        /// then copy these into OptionWrapper objects.
        /// </summary>
        private struct Option : IAssignProductToOccurrencesOption
        {
            public string Description { get; set; }

            public IAssignProduct Method { get; set; }
        }
    }
}
