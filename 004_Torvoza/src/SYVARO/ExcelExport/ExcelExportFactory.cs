/*
 * Resolves from the dependency container the Excel exporter closed over a given entity type,
 * rejecting null types and types not derived from DbParametricItem.
 */
using System;
using Infrastructure.DI;
using Infrastructure.Extensions;
using Infrastructure.ORM;

namespace SYVARO.ExcelExport
{
  public static class ExcelExportFactory
  {
    public static IExporter Create(Type type)
    {
      if (type == null)
      {
        throw new ArgumentNullException("type");
      }

      if (!typeof (DbParametricItem).IsAssignableFrom(type))
      {
        throw new ArgumentException($"Type '{type.Name}' must be of base type '{typeof (DbParametricItem).Name}'", "type");
      }

      // For a type X this builds ExcelExporter<X> and asks the container for that closed type.
      var iface = typeof (ExcelExporter<>).MakeGenericType(new[] { type });
      return (IExporter)Container.Instance.Get(iface);
    }
  }
}
