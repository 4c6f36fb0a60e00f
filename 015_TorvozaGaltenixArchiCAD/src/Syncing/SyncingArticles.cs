using System.Collections.Generic;

using Infrastructure;
using Infrastructure.Syntax;
using Integration.Concepts;
using Infrastructure.ORM.Attribute;
using Integration.Concepts.Configurations;
using Integration.Concepts.Model;
using Infrastructure.Collections;
using Torvoza.Galtenix.ArchiCAD.Classes;
using Domain.Repositories;
using Torvoza.Galtenix.ArchiCAD._Services;
using Domain.Usage;
using Domain.Telemetry;
using Infrastructure.Concepts;
using Domain.Synchronization;

namespace Torvoza.Galtenix.ArchiCAD.Syncing
{
    /// <summary>
    /// Supplies the standard occurrence attribute definitions.
    /// </summary>
    public delegate IEnumerable<AttributeDefinition> GetAllStandardOccurrenceAttributes();
}
