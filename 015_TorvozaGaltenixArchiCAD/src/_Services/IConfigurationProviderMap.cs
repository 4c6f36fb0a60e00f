/*
 * Declares looking up the current attribute configuration for a given type.
 */
using System;
using Domain;
using Infrastructure;
using Infrastructure.ORM;
using Integration.Concepts;
using JetBrains.Annotations;
using Ninject;
using Ninject.Parameters;

namespace Torvoza.Galtenix.ArchiCAD._Services
{
	public interface IConfigurationProviderMap
	{
		IAttributeConfigurationExtended GetCurrentConfigurationFor(Type type);
	}
}
