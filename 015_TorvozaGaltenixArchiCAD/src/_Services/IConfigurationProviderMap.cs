using System;
using Domain;
using Domain.Repositories;
using Domain.Telemetry;
using Domain.Telemetry.Dtos;
using Infrastructure;
using Infrastructure.Concepts;
using Infrastructure.ORM;
using Infrastructure.ORM.Repositories.Factory;
using Infrastructure.ORM.YellowBrick;
using Infrastructure.ORM.YellowBrick.Util;
using Integration.Concepts;
using Integration.Concepts.FieldInject;
using JetBrains.Annotations;
using Ninject;
using Ninject.Parameters;

namespace Torvoza.Galtenix.ArchiCAD._Services
{
	/// <summary>
	/// Gives the configuration in use for a given item type.
	/// </summary>
	public interface IConfigurationProviderMap
	{
		IAttributeConfigurationExtended GetCurrentConfigurationFor(Type type);
	}
}
