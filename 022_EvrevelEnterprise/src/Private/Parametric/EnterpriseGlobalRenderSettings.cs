/*
 * Holds one anti-aliasing flag as plain in-memory state; the property reads and writes the field
 * without any native call.
 */
namespace Evrevel.Enterprise.Private.Parametric
{
	internal class EnterpriseGlobalRenderSettings : GlobalRenderSettings
	{
		#region Private data

		private bool _antiAliasing;

		#endregion//Private data

		#region Public properties

		public bool AntiAliasing { get { return _antiAliasing; } set { _antiAliasing = value; } }

		#endregion//Public properties
	}

}
