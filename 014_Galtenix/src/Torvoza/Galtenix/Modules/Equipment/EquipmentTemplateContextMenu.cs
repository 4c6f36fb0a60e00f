namespace Vo.ProjectLibrary
{
    /// <summary>
    /// The equipment template list's context menu (EquipmentTemplateSelectorWindow creates it with the project, the
    /// permission group and whether the user's rights on the list type are limited, and reads its toolbar); held nowhere,
    /// its items were set in the lost VO Init.
    /// </summary>
    public class EquipmentTemplateContextMenu : _Menu
    {
        public EquipmentTemplateContextMenu(Torvoza.Galtenix.Classes.Project oProject, int nPermissionGroup, bool lHasLimitedPermission) : base(oProject, nPermissionGroup)
        {
        }
    }
}
