using Torvoza.Galtenix.Classes;
using Vo.ProjectLibrary;

/// <summary>
/// The TDB lists' user view filter (AbstractTdbListWindow.UserViewTypeChanged): the elements of
/// the chosen view type in tdb_user_view, the table TdbTypeFilter joins for the same view types.
/// </summary>
public class TdbUserViewCacheFilter : DynamicCacheFilter
{
    public TdbUserViewCacheFilter(Project oProject) : base(oProject, "tdb_user_view")
    {
    }
}
