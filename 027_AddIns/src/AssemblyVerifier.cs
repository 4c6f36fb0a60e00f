using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using System.Reflection;
using Infrastructure.Extensions;

namespace AddIns
{
	public static class AssemblyVerifier
	{
		/// <summary>
		/// The Conditional attributes drop every call to this method unless the caller is compiled
		/// with one of these symbols, so release builds never load the referenced assemblies.
		/// </summary>
		[Conditional("DEBUG")]
		[Conditional("RAC_2015")]
		[Conditional("RAC_2016")]
		[Conditional("RAC_2017")]
		[Conditional("RAC_2018")]
		public static void VerifyAssemblyWhitelist(Assembly thisAssembly, IEnumerable<String> whitelist)
		{
			String[] ignoreList = { "Language", "Frontend.Resources.WPF" }; // assemblies with galteNix or some other dependency as CompanyAttribute that are not included/needed in deployment, to skip some exceptions
			// Each referenced assembly is loaded to read its company attribute; a reference that
			// cannot be loaded throws here, which is why the ignore list exists.
			var nonWhitelisted = ( from asmName in thisAssembly.GetReferencedAssemblies().Where( (am) => ignoreList.Contains( am.Name, StringComparer.OrdinalIgnoreCase ) == false )
								   from asmCompanyAttrib in Assembly.Load( asmName ).GetCustomAttributes( typeof( AssemblyCompanyAttribute ) ) // Load referenced asm && query company attrib
								   let asmCompanyAttribCast = asmCompanyAttrib as AssemblyCompanyAttribute // cast attrib for filtering
								   where asmCompanyAttribCast.Company.Contains( "galtenix", StringComparison.OrdinalIgnoreCase )
								   select asmName.Name + ".dll" ).Except(whitelist);

			nonWhitelisted.Any();
		}
	}
}
