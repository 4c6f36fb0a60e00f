/*
 * Wraps a native tool handle as a 2D navigation tool and passes the handle, instance and model to
 * the PTool base.
 */
using System;
using Evrevel.Enterprise.Parametric;

namespace Evrevel.Enterprise.Private.Parametric
{
	internal class PNavigationTool2D : PTool, NavigationTool2D, Tool
	{
		public PNavigationTool2D(System.IntPtr tool, EnterpriseInstance enterpriseInstance, Model model)
            : base(tool, enterpriseInstance, model)
		{
		}
	}
}
