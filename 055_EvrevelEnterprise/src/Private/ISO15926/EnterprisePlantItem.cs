/*
 * Plant item wrapper over a native parametric object. Tag reads the OCTAG::Tag string attribute
 * and is empty when that attribute is absent; Select and Deselect forward messages to the native
 * object.
 */
using Evrevel.Enterprise.ISO15926;
using Evrevel.Enterprise.Private.Parametric;

namespace Evrevel.Enterprise.Private.ISO15926
{
	class EnterprisePlantItem : EnterpriseParametricObject, PlantItem
	{
		public EnterprisePlantItem(EnterpriseInstance enterpriseInstance, int id) : base(enterpriseInstance, id)
		{
		}

		public string Tag
		{
			get
			{
				StringAttribute tagAttribute = (StringAttribute)GetAttribute("OCTAG::Tag");
				if (tagAttribute == null)
				{
					return string.Empty;
				}
				return tagAttribute.GetValue();
			}
		}

		public void Select()
		{
			DispatchMessage("Select");
		}
		public void Deselect()
		{
			DispatchMessage("Deselect");
		}
	}
}
