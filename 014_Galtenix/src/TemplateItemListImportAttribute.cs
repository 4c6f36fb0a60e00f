/*
 * Import attribute that stores the equipment list type it was constructed with and returns it
 * through the overridden EquipmentListType property, inheriting all other behaviour from
 * SimpleImportAttribute.
 */
using Torvoza.Galtenix.Classes;
using Vulcan;
using Vulcan.Internal;
using Vulcan.VO;
using Domain;
using Symbol = Vulcan.__Symbol;

public class TemplateItemListImportAttribute : SimpleImportAttribute
{
    private EquipmentListType oListType;

    public TemplateItemListImportAttribute(string cName, Symbol symAssign, string cDataType, Project oProject, EquipmentListType oListType) : base(cName, symAssign, cDataType, oProject)
    {
        this.oListType = oListType;
    }

    #region Properties

    public override EquipmentListType EquipmentListType
    {
        get { return oListType; }
    }

    #endregion
}
