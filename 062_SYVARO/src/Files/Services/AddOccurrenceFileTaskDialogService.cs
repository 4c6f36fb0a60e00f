/*
 * Asks the user whether files should be attached to the articles, the occurrences or the products
 * of the given occurrences, and maps the chosen command button to a result value. It first reloads
 * the occurrences through an occurrence mapper builder limited to the Article and Product Id
 * attributes. It then builds localized button labels, which differ for one occurrence versus
 * several. The product button appears only when every occurrence has a product. It shows a task
 * dialog owned by the scope's dialog owner and translates the pressed index back into an
 * AddOccurrenceFileTaskDialogServiceResult.
 */
using System.Collections.Generic;
using System.Linq;
using Desktop.Common.Notification;
using Domain;
using Frontend.WPF.Dialogs;
using Infrastructure.Data;
using Infrastructure.ORM;
using Infrastructure.ORM.Attribute;
using Infrastructure.ORM.Property.Mapper;
using Torvoza.Galtenix.Language;
using TaskDialogInterop;

namespace SYVARO.Files.Services
{
    public class AddOccurrenceFileTaskDialogService
    {
        private readonly ISqlExecuter executer;
        private readonly IProject project;

        public AddOccurrenceFileTaskDialogService(ISqlExecuter executer, IProject project)
        {
            this.executer = executer;
            this.project = project;
        }

        public AddOccurrenceFileTaskDialogServiceResult ShowDialog(Mediator scope, IList<Occurrence> occurrences)
        {
            var itemMapper = Frontend.Infrastructure.LegacyItemPropertyMapperFactory.Create<Occurrence>();
            var attributeDefinitionItemMapper = new List<AttributeDefinition>
            {
                itemMapper.GetRelatedMapper(x => x.Article).GetProperty(x => x.Id),
                itemMapper.GetRelatedMapper(x => x.Product).GetProperty(x => x.Id)
            };
            
            // Reload runs before the labels below are built, and those labels read Article and
            // Product from the occurrences.
            var builder = new OccurrenceMapperBuilder(DbItemMapperManager.GetInstance<Occurrence>(), executer, project);
            builder.Reload(occurrences, attributeDefinitionItemMapper);

            List<string> buttons;
            // An empty list takes the else branch and shows counts of 0. All is true on an empty
            // list, so that case also gets the product button.
            if (occurrences.Count == 1)
            {
                var occurrence = occurrences.First();
                buttons = new List<string>
                {
                    string.Format(Language.GetLang("LANG_ADD_FILE_TO_ARTICLE"), occurrence.Article.NumberAndName),
                    string.Format(Language.GetLang("LANG_ADD_FILE_TO_OCCURRENCE"), occurrence.Label)
                };
                // With a single occurrence this checks only that occurrence. It guards the
                // Product.NumberAndName access on the next line.
                if (occurrences.All(o => o.Product != null))
                    buttons.Add(string.Format(Language.GetLang("LANG_ADD_FILE_TO_PRODUCT"), occurrence.Product.NumberAndName));
                // Cancel is always appended last, so its index is buttons.Count - 1 in both
                // branches.
                buttons.Add(Language.GetLang("LANG_CANCEL"));
            }
            else
            {
                buttons = new List<string>
                {
                    string.Format(Language.GetLang("LANG_ADD_FILE_TO_ARTICLES"), occurrences.Count),
                    string.Format(Language.GetLang("LANG_ADD_FILE_TO_OCCURRENCES"), occurrences.Count)
                };
                if (occurrences.All(o => o.Product != null))
                    buttons.Add(string.Format(Language.GetLang("LANG_ADD_FILE_TO_PRODUCTS"), occurrences.Count));
                buttons.Add(Language.GetLang("LANG_CANCEL"));
            }


            var settings = new TaskDialogOptions
            {
                Owner = scope.Views.DialogOwner,
                Title = Language.GetLang("LANG_ADD_DOCUMENTS"),
                MainIcon = VistaTaskDialogIcon.None,
                MainInstruction = Language.GetLang("LANG_ADD_FILE_TO_OCCURRENCE_DESCRIPTION"),
                CommandButtons = buttons.ToArray(),
                DefaultButtonIndex = 2
            };
                        
            var result = new WpfUtilWrapper(scope.Views.DialogOwner).ShowDialog(settings);
            // Cancel is checked first because its index shifts. With four buttons cancel is 3 and
            // product is 2; with three buttons cancel is 2, so index 2 returns Cancel here and
            // never reaches the product result.
            if (result.CommandButtonResult == (buttons.Count - 1)) return AddOccurrenceFileTaskDialogServiceResult.Cancel;
            if (result.CommandButtonResult == 0) return AddOccurrenceFileTaskDialogServiceResult.AddFileToArticles;
            if (result.CommandButtonResult == 1) return AddOccurrenceFileTaskDialogServiceResult.AddFileToOccurrences;

            // Any index not matched above falls through to the product result.
            return AddOccurrenceFileTaskDialogServiceResult.AddFileToProducts;
        }
    }
}
