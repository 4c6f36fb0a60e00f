/*
 * Render settings object whose mode list comes from the AvailableModes string table and whose
 * current mode is read and written through the CurrentMode string attribute, each looked up by
 * name on every access.
 */
namespace Evrevel.Enterprise.Private.Parametric
{
    class EnterpriseRenderSettings : EnterpriseParametricObject, RenderSettings
    {
        public EnterpriseRenderSettings(EnterpriseInstance enterpriseInstance, int id)
            : base(enterpriseInstance, id)
        {
        }		
		
		public string[] AvailableModes 
		{ 
			get
			{
                StringTableAttribute att = (StringTableAttribute)GetAttribute("AvailableModes");
				return att.GetValue();
			}
		}
		
		public string CurrentMode 
		{ 
			get
			{
                StringAttribute att = (StringAttribute)GetAttribute("CurrentMode");
				return att.GetValue();
			}
			set
			{
                StringAttribute att = (StringAttribute)GetAttribute("CurrentMode");
                att.SetValue(value);
			}
		}
    }
}
