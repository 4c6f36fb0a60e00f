/*
 * Describes an ArchiCAD model element as the integration sees it: its visibility, its key value
 * and ArchiCAD type name, and which attribute definitions it lacks or can only read.
 */
using System.Collections.Generic;
using Domain;
using Infrastructure;
using Integration.Concepts;
using Integration.Concepts.Configurations;
using Integration.Concepts.Model;
using JetBrains.Annotations;
using Torvoza.Galtenix.ArchiCAD.Native.Methods;

namespace Torvoza.Galtenix.ArchiCAD.Classes
{
	public interface IArchiCadExternalItem : IExternalItem, IReadOnlyExternalItem
	{
		bool IsVisible { get; }
		List<IExternalAttributeDefinition> MissingAttributes { get; }
		List<IExternalAttributeDefinition> ReadOnlyAttributes { get; }

		string KeyValue { get; }
		string AcTypeName { get; }
	}
}
