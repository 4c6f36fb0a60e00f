/*
 * Declares internal services that set properties or parameters on a favorite by name, each with a
 * public native delegate.
 */
using Infrastructure.Syntax;
using System.Collections.Generic;
using System.Runtime.ExceptionServices;

namespace Torvoza.Galtenix.ArchiCAD.Native.Methods
{
	internal interface ICanSetFavoriteProperties
	{
		IEnumerable<ACPropertyValue> SetFavoriteProperties(string favoriteName, IList<ACPropertyValue> paramsToSet);
	}

	/// <summary>
	/// The interfaces pass the values in as an IList, while these delegates take them as out lists.
	/// </summary>
	public delegate bool SetFavoritePropertiesDelegate(string favoriteName, out IList<ACPropertyValue> propertiesToSet, out ErrorDescription errDesc);

	internal interface ICanSetFavoriteParams
	{
		IEnumerable<ParameterValue> SetFavoriteParams(string favoriteName, IList<ParameterValue> paramsToSet);
	}
	public delegate bool SetFavoriteParamsDelegate(string favoriteName, out IList<ParameterValue> paramsToSet, out ErrorDescription errDesc);
}
