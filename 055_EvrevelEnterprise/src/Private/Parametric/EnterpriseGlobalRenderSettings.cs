/*
 * Holds one anti-aliasing switch in a plain field; it starts false, and no other code here reads
 * or writes it.
 */
using Evrevel.Enterprise;
using Evrevel.Enterprise.Private.Parametric;

namespace Evrevel.Enterprise.Private.Parametric
{
    internal class EnterpriseGlobalRenderSettings : GlobalRenderSettings
    {
		private bool _antiAliasing;

        public bool AntiAliasing
        {
			get { return _antiAliasing; }
			set { _antiAliasing = value; }
        }
    }
}
