/*
 * Plant model wrapper that adds Discipline. Discipline is read from the string attribute of that
 * name and is empty when the attribute is absent.
 */
using Evrevel.Enterprise.Private.Parametric;

namespace Evrevel.Enterprise.Private.ISO15926
{
	class EnterprisePlantModel : EnterprisePlantItem, Evrevel.Enterprise.ISO15926.PlantModel
	{
		public EnterprisePlantModel(EnterpriseInstance enterpriseInstance, int id) : base(enterpriseInstance, id)
		{
		}
		
		public string Discipline
		{
			get
			{
				StringAttribute disciplineAttribute = (StringAttribute)GetAttribute("Discipline");
				if (disciplineAttribute == null)
				{
					return string.Empty;
				}
				return disciplineAttribute.GetValue();
			}
		}
	}
}
