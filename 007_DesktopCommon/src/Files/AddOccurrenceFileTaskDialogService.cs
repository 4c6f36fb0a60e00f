/*
 * Asks the user, through a task dialog, where a new file for the given occurrences should go, and
 * maps the pressed button to an AddOccurrenceFileTaskDialogServiceResult. ShowDialog first reloads
 * the occurrences with their article and product ids. It then builds localized button texts from
 * their articles, labels and products, appends Cancel last and shows the dialog through
 * WpfUtilWrapper. The product choice appears only when every occurrence has a product.
 */
namespace Desktop.Common.Files;

using System;
using System.Collections.Generic;
using System.Linq;
using Domain;
using Domain.Services;
using Frontend.Infrastructure;
using Frontend.WPF.Dialogs;
using Infrastructure.ORM;
using Infrastructure.ORM.Attribute;
using Infrastructure.ORM.Property;
using Infrastructure.ORM.Property.Mapper;
using Languages;
using Occurrence = Domain.Occurrence;

public class AddOccurrenceFileTaskDialogService
{
    private readonly IDbItemBuilderFactory itemMapperBuilderFactory;

    private readonly OccurrenceLabel labeler;
    public AddOccurrenceFileTaskDialogService(IDbItemBuilderFactory itemMapperBuilderFactory, OccurrenceLabel labeler)
    {
        this.itemMapperBuilderFactory = itemMapperBuilderFactory;
        this.labeler = labeler;
    }

    public AddOccurrenceFileTaskDialogServiceResult ShowDialog(
        IList<Occurrence> occurrences)
    {
        var occurrenceMapper = Frontend.Infrastructure.LegacyItemPropertyMapperFactory.Create<Occurrence>();

        var attrs = new List<AttributeDefinition>
        {
            occurrenceMapper.GetRelatedMapper<Article>(x => x.Article).GetProperty(x => x.Id), occurrenceMapper.GetRelatedMapper<Product>(x => x.Product).GetProperty(x => x.Id)
        };

        // The occurrences are reloaded with their article and product id attributes before the
        // button texts below read occurrence.Article and occurrence.Product.
        this.itemMapperBuilderFactory
            .Get<Occurrence>()
            .Reload(occurrences, attrs, null);

        IList<string> buttons;
        if (occurrences.Count == 1)
        {
            var occurrence = occurrences.First();
            buttons = new List<string>
            {
                string.Format(Language.GetLang("LANG_ADD_FILE_TO_ARTICLE"), occurrence.Article.NumberAndName), string.Format(Language.GetLang("LANG_ADD_FILE_TO_OCCURRENCE"),
                    this.labeler.GetLabel(occurrence))
            };
            if (occurrences.All(o => o.Product != null))
            {
                buttons.Add(string.Format(Language.GetLang("LANG_ADD_FILE_TO_PRODUCT"), occurrence.Product.NumberAndName));
            }
        }
        else
        {
            // An empty list also lands here; All is true for an empty sequence, so the products
            // button is then added with a count of 0.
            buttons = new List<string>
            {
                string.Format(Language.GetLang("LANG_ADD_FILE_TO_ARTICLES"), occurrences.Count), string.Format(Language.GetLang("LANG_ADD_FILE_TO_OCCURRENCES"),
                    this.labeler.GetLabel(occurrences))
            };
            if (occurrences.All(o => o.Product != null))
            {
                buttons.Add(string.Format(Language.GetLang("LANG_ADD_FILE_TO_PRODUCTS"), occurrences.Count));
            }
        }

        // Cancel is always the last button and the default, so its index shifts with the optional
        // product button.
        buttons.Add(Language.GetLang("LANG_CANCEL"));
        var cmd = new TaskDialogInterop.TaskDialogOptions
        {
            Owner = GaltenixClient.Current.MainWindow, Title = Language.GetLang("LANG_ADD_DOCUMENTS"), MainIcon = TaskDialogInterop.VistaTaskDialogIcon.None, MainInstruction = Language.GetLang("LANG_ADD_FILE_TO_OCCURRENCE_DESCRIPTION"),
            CommandButtons = buttons.ToArray(), DefaultButtonIndex = buttons.Count - 1
        };

        var wrapper = new WpfUtilWrapper();
        var result = wrapper.ShowDialog(cmd);

        // Button indexes follow the list order: 0 is articles, 1 is occurrences, then products if
        // present. With a product, a single occurrence gives four buttons, so 3 is Cancel and 2
        // falls to default as AddFileToProducts. Without one there are three buttons and 2 is
        // Cancel, which is why the Cancel case is tested first.
        switch (result.CommandButtonResult)
        {
            case var value when value == buttons.Count - 1:
                return AddOccurrenceFileTaskDialogServiceResult.Cancel;
            case 0:
                return AddOccurrenceFileTaskDialogServiceResult.AddFileToArticles;
            case 1:
                return AddOccurrenceFileTaskDialogServiceResult.AddFileToOccurrences;
            default:
                return AddOccurrenceFileTaskDialogServiceResult.AddFileToProducts;
        }
    }
}
