/*
 * Fluent Desktop() step that installs a new DesktopConfiguration as the frontend target and
 * returns the shared Configure instance so chaining continues.
 */
using System;
using Infrastructure.Framework.Configuration;
using Infrastructure.Framework.Execution;

namespace Frontend.WPF.Framework.Configuration
{
	public static class DesktopConfigurationExtensions 
	{
		public static IConfigure Desktop(this IFrontendConfiguration configuration, Action<DesktopConfiguration> configureCallback = null) {
			DesktopConfiguration targetPlatform = new DesktopConfiguration();
			configuration.Target = targetPlatform;
			// The callback sees the target after it is assigned; a null callback is skipped.
			configureCallback?.Invoke(targetPlatform); 

			return global::Infrastructure.Framework.Configuration.Configure.Instance;
		}
	}
}
