/*
 * An import attribute that carries one more value than SimpleImportAttribute: an equipment list
 * type, fixed in the constructor and exposed read-only through EquipmentListType.
 */
using Torvoza.Galtenix.Classes;
using Domain;

[System.Runtime.InteropServices.StructLayout(System.Runtime.InteropServices.LayoutKind.Auto, CharSet = System.Runtime.InteropServices.CharSet.Auto)]
public class TemplateItemListImportAttribute : SimpleImportAttribute
{
	/// <summary>
	/// Only the constructor assigns this, so it stays fixed for the attribute's lifetime.
	/// </summary>
	EquipmentListType oListType;

	public TemplateItemListImportAttribute(string cName, Vulcan.__Symbol symAssign,
		string cDataType, Project oProject, EquipmentListType oListType) : base(cName, symAssign, cDataType, oProject)
	{
		this.oListType = oListType;
	}

	public virtual EquipmentListType EquipmentListType
	{
		get
		{
			EquipmentListType EquipmentListTypeRet;
			EquipmentListTypeRet = oListType;

			return EquipmentListTypeRet;
		}
	}
}
