/*
 * Creates the exporter for a runtime item type by checking that the type derives from
 * DbParametricItem and then resolving the closed ExcelExporter type from the application
 * container.
 */
using System;
using Frontend.Infrastructure.DI;
using Infrastructure.ORM;
using Infrastructure.Extensions;

namespace Integration.Office.ExcelExport
{
    public static class ExcelExportFactory
    {
        public static IExporter Create(Type type)
        {
            if (type == null) throw new ArgumentNullException("type");
            // Null and non-DbParametricItem types are rejected before any generic type is built,
            // and the message names both types.
            if (!typeof(DbParametricItem).IsAssignableFrom(type)) throw new ArgumentException("Type '{0}' must be of base type '{1}'".FormatWith(type.Name, typeof(DbParametricItem).Name), "type");

            var exporterType = typeof (ExcelExporter<>).MakeGenericType(type);
            return (IExporter)Container.Instance.Get(exporterType);
        }
    }
}
