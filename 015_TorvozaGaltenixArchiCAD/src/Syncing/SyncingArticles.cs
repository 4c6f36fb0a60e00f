/*
 * Declares a delegate type that supplies every standard occurrence attribute definition as an
 * IEnumerable<AttributeDefinition>.
 */
using System.Collections.Generic;

using Infrastructure;
using Infrastructure.Syntax;
using Integration.Concepts;
using Infrastructure.ORM.Attribute;
using Integration.Concepts.Configurations;
using Integration.Concepts.Model;
using Torvoza.Galtenix.ArchiCAD.Classes;
using Torvoza.Galtenix.ArchiCAD._Services;

namespace Torvoza.Galtenix.ArchiCAD.Syncing
{
    public delegate IEnumerable<AttributeDefinition> GetAllStandardOccurrenceAttributes();
}
