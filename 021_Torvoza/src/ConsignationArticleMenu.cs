using Vulcan;

/// <summary>
/// Context menu of the consignation article window (014 ConsignationArticleWindow creates it with the project and hands
/// its StatusMenuIdMap to the ConsignationStatusListManager at once): the commands that window's MenuInit enables
/// (1334, 1335, 3002, 3003), then the status items.
/// </summary>
public class ConsignationArticleMenu : ConsignationMenu
{
    public ConsignationArticleMenu(__Usual oProject)
        : base(new __Array(new __Usual[] { 1334, 1335, 3002, 3003 }), oProject, 7, 3)
    {
        AddStatusMenus();
    }
}
