/*
 * Declares a source of an object's core parameters, returned as ExternalParameter headers, each
 * carrying an id, description, group and read-only flag.
 */
using System.Collections.Generic;
using Domain;
using Infrastructure;
using Integration.Concepts;
using Integration.Concepts.Configurations;
using Integration.Concepts.Model;
using JetBrains.Annotations;
using Torvoza.Galtenix.ArchiCAD.Classes.CustomAttributes.ForZones;
using Torvoza.Galtenix.ArchiCAD.Native.Methods;

namespace Torvoza.Galtenix.ArchiCAD.Classes
{
	public interface ICanGetCoreObjectParameters
	{
		IEnumerable<ExternalParameter> GetCoreParameters();
	}
}
