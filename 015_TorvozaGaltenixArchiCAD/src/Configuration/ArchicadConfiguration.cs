/*
 * Holds the host application's version string and window handle as static state, derives feature
 * flags from that version, and registers this assembly's implementations with Ninject by
 * convention. Each Supports check parses CurrentAcVersion again on every call, so the flags follow
 * whatever version was last set, and a version that does not parse reports false. The Ninject
 * module scans this assembly for classes implementing any of the listed interfaces and binds each
 * such class to every interface it implements.
 */
using System;
using System.Runtime.ExceptionServices;
using System.Security.Permissions;
using Desktop.Common;
using Desktop.Common.Configuration;
using Domain;
using Frontend.Controls.WPF.GridListView.Builders;
using Frontend.Infrastructure;
using Frontend.Infrastructure.DI;
using Frontend.Infrastructure.Events;
using Infrastructure.Preferences;
using Frontend.WPF.Services;
using Infrastructure.Framework.Configuration;
using Infrastructure.Framework.Execution;
using Infrastructure.Framework.Ninject;
using Torvoza.Galtenix.ArchiCAD.Classes;
using Ninject;
using Ninject.Activation;
using Ninject.Extensions.Conventions;
using Ninject.Modules;
using Torvoza.Galtenix.ArchiCAD.Dialogs;
using System.IO.Pipes;
using Desktop.Common.AttributeConfiguration;
using Frontend.WPF.Dialogs;
using Integration.Concepts;
using Infrastructure.Extensions;
using Infrastructure.ORM;
using Torvoza.Galtenix.Addins;
using Torvoza.Galtenix.Addins.Repositories;
using Torvoza.Galtenix.Classes;
using Infrastructure.Data;
using Torvoza.Galtenix.ArchiCAD.ViewModel;
using Torvoza.Galtenix.Library;
using Torvoza.Galtenix.Services;
using Torvoza.Galtenix.Services.Domain;

namespace Torvoza.Galtenix.ArchiCAD.Configuration
{
	public static class ArchicadConfiguration
	{
		/// <summary>
		/// A new array is built on every read, so callers such as AddOnConfiguration can copy or
		/// change their result without affecting later reads.
		/// </summary>
		public static string[] NamesOfAssembliesToReflect { get { return new[] { "Infrastructure.dll", "Domain.dll", "Domain.Services.dll", "Frontend.Infrastructure.dll", "Frontend.WPF.dll", "Frontend.Controls.WPF.dll", "Desktop.Common.dll", "Desktop.Reports.dll","Integration.Concepts.dll", "Integration.Office.dll", "CsLibrary.dll", "AddIns.Frontend.WPF.dll", "ArchiCADPluginInterface.dll" }; } }
		/// <summary>
		/// The Supports checks parse this with Version.TryParse, which needs at least major.minor:
		/// "20" on its own fails to parse and reads as unsupported.
		/// </summary>
		public static string CurrentAcVersion { get; set; }
		public static IntPtr CurrentAcWindowHandle { get; set;}

		/// <summary>
		/// True from 20.0 up: "19.3" gives false, while "20.0" and "24.1" give true.
		/// </summary>
		public static bool SupportsThumbnails()
		{
			if (string.IsNullOrEmpty(CurrentAcVersion))
				return false;
			if (!Version.TryParse(CurrentAcVersion, out var typedVersion))
				return false;
			var typedCurrentAcVersion = new Version(20, 0);
			return typedVersion >= typedCurrentAcVersion;
		}
		/// <summary>
		/// The minor part is compared as a number, so "22.5008" gives false, "22.5009" and
		/// "22.5009.1" give true, and "23.0" is true as well.
		/// </summary>
		public static bool SupportsFastThumbnails()
		{
			if (string.IsNullOrEmpty(CurrentAcVersion))
				return false;
			if (!Version.TryParse(CurrentAcVersion, out var typedVersion))
				return false;
			var typedCurrentAcVersion = new Version(22, 5009);
			return typedVersion >= typedCurrentAcVersion;
		}

		public static bool SupportsImageImport()
		{
			if (CurrentAcVersion.IsNullOrEmpty())
				return false;
			if (!Version.TryParse(CurrentAcVersion, out var typedVersion))
				return false;
			var typedCurrentAcVersion = new Version(23, 0);
			return typedVersion >= typedCurrentAcVersion;
		}
	}
	class ArchicadNinjectModule : NinjectModule
	{
		public override void Load()
		{
			// Each convention call binds every matching class of this assembly to all the
			// interfaces it implements, not only to the listed ones. Two classes that share an
			// interface therefore give two bindings for it.
			Kernel.Bind(c => c.FromThisAssembly().SelectAllClasses().InheritedFromAny(typeof(IArticleObjectAttributeDefinition), typeof(IInstanceObjectAttributeDefinition)).BindAllInterfaces());
			Kernel.Bind(c => c.FromThisAssembly().SelectAllClasses().InheritedFromAny(typeof(IRoomConfigProvider)).BindAllInterfaces());
			Kernel.Bind(c => c.FromThisAssembly().SelectAllClasses().InheritedFromAny(typeof(IAmZoneSelectionState)).BindAllInterfaces());
			Kernel.Bind(c => c.FromThisAssembly().SelectAllClasses().InheritedFromAny(typeof(IAmObjectSelectionState)).BindAllInterfaces());
			// The interfaces are grouped into one call, and a class matching any one of them gets
			// the same all-interfaces binding.
			Kernel.Bind(c => c.FromThisAssembly().SelectAllClasses().InheritedFromAny(typeof(ICanGetCoreObjectParameters),
																					  typeof(ICanSerializeACProperties),
																					  typeof(Native.IDiscoverableNativeMethod),
																					  typeof(IDiscoverableCompositeMethod),
																					  typeof(ICanGetSelectedZones),
																					  typeof(ICanExposeCommonZoneParameters),
																					  typeof(ICanExposeCustomZoneParameters),
																					  typeof(ICanReadParameterValuesAllAtOnce),
																					  typeof(ICanWriteParameterValuesAllAtOnce),
																					  typeof(ICanReadIFCAttributes),
																					  typeof(ICanReadIFCProperties),
																					  typeof(ICanWriteIFCAttributeValue),
																					  typeof(ICanWriteIFCPropertyValue),
																					  typeof(ICanSerializeIFCPropertyDefinition),
																					  typeof(ICanParseIFCPropertyDefinition),
																					  typeof(ICanSerializeIFCAttributeDefinition),
																					  typeof(ICanParseIFCAttributeDefinition),
																					  typeof(ICanUpdateMenuAfterLogin)
																					  ).BindAllInterfaces());
		}
	}
}
