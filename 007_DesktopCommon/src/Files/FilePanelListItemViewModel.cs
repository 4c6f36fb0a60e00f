/*
 * Row view model for one File in a parametric item list, holding the user permission it was given.
 */
namespace Desktop.Common.Files
{
using Domain;
using Frontend.Controls.WPF.ParametricItemList;

public class FilePanelListItemViewModel : ParametricItemListItemViewModelBase<File>
{
    private readonly IUserPermission user;

    public FilePanelListItemViewModel(IUserPermission user)
    {
        this.user = user;
    }
}
}
