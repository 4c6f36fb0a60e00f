/*
 * Builds the list row view models for files, one per file in input order, each given the factory's
 * user permission and the file as Item.
 */
namespace Desktop.Common.Files
{
using System.Collections.Generic;
using Domain;
using Frontend.Controls.WPF.ParametricItemList;
using Infrastructure.Extensions;
using File = Domain.File;

public class FilePanelListItemViewModelFactory :
    IParametricItemViewModelFactory<File, FilePanelListItemViewModel>
{
    private readonly IUserPermission user;

    public FilePanelListItemViewModelFactory(IUserPermission user)
    {
        this.user = user;
    }

    public IEnumerable<FilePanelListItemViewModel> CreateViewModels(IEnumerable<File> items)
    {
        var viewModels = new List<FilePanelListItemViewModel>();
        // The list is filled eagerly, so the input is enumerated once, at call time.
        items.ForEach(item => viewModels.Add(new FilePanelListItemViewModel(user) { Item = item }));

        return viewModels;
    }
}
}
