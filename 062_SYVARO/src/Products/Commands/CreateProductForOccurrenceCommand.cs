/*
 * Creates a new product for the article shared by the selected occurrences, then assigns it.
 * CanExecute admits a selection only when it collapses to one writable article, and Execute relies
 * on this when it takes the first occurrence's article. Execute runs two dialogs in turn: the
 * product dialog, then a choice of assignment scope. It saves the product only after a scope is
 * picked, then notifies listeners of the product and any affected occurrences.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Desktop.Common.Commands;
using Desktop.Common.Notification;
using Domain;
using Torvoza.Galtenix.Classes;
using Torvoza.Galtenix.Language;
using Torvoza.Galtenix.Library;
using SYVARO.Products.Services;
using Infrastructure.Data;
using Frontend.WPF.Dialogs;
using Infrastructure.Extensions;
using StaticRules = Desktop.Common.Commands.StaticRules;
using Article = Domain.Article;
using Occurrence = Domain.Occurrence;

namespace SYVARO.Products.Commands
{
    public class CreateProductForOccurrenceCommand : CreateProductCommand
    {
        private readonly IUserPermission user;

        public CreateProductForOccurrenceCommand(Mediator scope, IUserPermission user) : base(scope)
        {
            this.user = user;
        }

        public override string Title
        {
            get { return Language.GetLang("LANG_NEW_PRODUCT"); }
        }

        public override bool CanExecute(object parameter)
        {
            if (Scope.Focus.GetFocusedEntityType() != typeof(Occurrence))
            {
                return false;
            }

            var occurrences = Scope.For<Occurrence>().Selection.Get();

            if (occurrences.Any(o => o.IsNew) || occurrences.Any(o => o.IsReadOnly(user)))
            {
                return false;
            }

            // Distinct by Id: three occurrences of article 7 give one entry and pass; occurrences
            // of articles 7 and 8 give two and fail. An empty selection gives zero and also fails.
            var articles = occurrences.Select(o => o.Article).Distinct(a => a.Id).ToList();
            return articles.Count == 1 && !articles.First().IsReadOnly;
        }

        public override void Execute(object parameter)
        {
            var occurrences = Scope.For<Occurrence>().Selection.Get().ToList();
            var article = occurrences.First().Article;

            // A null result means the user closed the product dialog, so nothing is saved.
            var newProduct = ShowNewProductDialog(article);
            if (newProduct == null)
                return;

            // Each option is wrapped with a Cancelled flag and a delegate that returns its
            // assigner. A Cancel entry whose delegate returns null is appended last, and Choose
            // receives pairs of description and value.
            var assignToOccurrence =
                new ChooseAnOptionFromDialog(Scope.Views.DialogOwner)
                {
                    Title = Language.GetLang("LANG_ASSIGN_PRODUCT_HEADER"),
                    MainDescription = Language.GetLang("LANG_ASSIGN_PRODUCT_DESCRIPTION").FormatWith(article.NumberAndName)
                }.Choose(GetAssignProductOptions(new SqlExecuter(), article, occurrences).ToList().Select(x => new { 
                    Cancelled = false , 
                    x.Description, 
                    GetMethod = (Func<IAssignProduct>) (() => x.Method) })
                    .Concat(new[]
                {
                    new { Cancelled = true, Description = Language.GetLang("LANG_CANCEL"), GetMethod = (Func<IAssignProduct>) (() => null)}
                })
                .Select(x => Tuple.Create(x.Description, x)));

            // The short-circuit keeps Cancel from saving the product, and a failed save stops
            // before assignment, so the null-returning Cancel delegate is never invoked below.
            if (assignToOccurrence.Cancelled || !new DbItemPersister<Product>().Save(newProduct))
            {
                return;
            }

            var result = assignToOccurrence.GetMethod().Assign(newProduct);
            if (result.IsSuccessfull)
            {
                var notifier = new Notifier(Scope);
                notifier.NotifyProductChanges(newProduct);
                notifier.NotifyOccurrenceChanges(result.AffectedOccurrenceIds);
            }
        }

        protected override IEnumerable<IStaticPermissionCheck> GetMinimumPermissions()
        {
            return new List<IStaticPermissionCheck> { new StaticRules.HasAtLeastLimitedEquipmentPermission(ProjectBase.CurrentInstance.CurrentUser) };
        }

        /// <summary>
        /// Yield order fixes the order of the dialog choices; the first two assigners receive the
        /// selected occurrences, the third only the article.
        /// </summary>
        private IEnumerable<IAssignProductToOccurrencesOption> GetAssignProductOptions(ISqlExecuterWithParams sqlExecutor, Article article, IList<Occurrence> occurrences)
        {
            yield return new Option { Description = Language.GetLang("LANG_ASSIGN_PRODUCT_SELECTED_OCCURRENCES"), Method = new AssignToSpecificOccurrences(sqlExecutor, occurrences) };
            yield return new Option { Description = Language.GetLang("LANG_ASSIGN_PRODUCT_ALL_WITH_NO_PRODUCT"), Method = new AssignToOccurrencesWithoutProductForItem(sqlExecutor, article, occurrences) };
            yield return new Option { Description = Language.GetLang("LANG_ASSIGN_PRODUCT_ALL"), Method = new AssignToAllOccurrencesOfItem(sqlExecutor, article) };
        }

        private struct Option : IAssignProductToOccurrencesOption
        {
            public string Description
            {
                get; set;
            }

            public IAssignProduct Method
            {
                get; set;
            }
        }
    }
}
