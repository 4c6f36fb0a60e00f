/*
 * Shows system and component logs together by delegating to a system log manager and a component
 * log manager held in Logs.
 */
namespace Torvoza.Galtenix.Classes
{
	using Torvoza.Galtenix.Library;
	using Languages;

	using Vulcan;

	using global::Library;

	[System.Runtime.InteropServices.StructLayout(System.Runtime.InteropServices.LayoutKind.Auto, CharSet = System.Runtime.InteropServices.CharSet.Auto)]
	public class LogRecordManagerTdbSystemAndComponent : LogRecordManagerMultipleLogs
	{
        /// <summary>The project's SimpleTdbSystem and SimpleTdbComponent logs together.</summary>
        public LogRecordManagerTdbSystemAndComponent(Project oProject) : base(oProject)
        {
            // The system manager comes first; the order of this array decides which child is
            // consulted first.
            Logs = new LogRecordManager[] { new LogRecordManagerSimpleTdbSystem(oProject), new LogRecordManagerSimpleTdbComponent(oProject) };
        }


		/// <summary>
		/// Exposes the same project window cache that both child managers read their flags from.
		/// </summary>
		public override Domain.DynGui.WindowCache WindowCache
		{
			get
			{
				Domain.DynGui.WindowCache oWindowCache = this.oProject.MidafenWindowCache;

				return oWindowCache;
			}
		}
	}
}
