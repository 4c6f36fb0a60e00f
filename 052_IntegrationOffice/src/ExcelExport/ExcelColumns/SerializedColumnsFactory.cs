/*
 * Resolves the generic SerializedColumns for a runtime item type through the Ninject kernel, which
 * also supplies its constructor's column builder.
 */
using System;
using Ninject;

namespace Integration.Office.ExcelExport.ExcelColumns
{
    public class SerializedColumnsFactory : ISerializedColumnsFactory
    {
        private readonly IKernel kernel;

        public SerializedColumnsFactory(IKernel kernel)
        {
            this.kernel = kernel;
        }

        public ISerializedColumns Create(Type fromType)
        {
            // MakeGenericType throws ArgumentException if fromType does not meet the
            // DbParametricItem and new() constraints of SerializedColumns.
            var columnSerializerType = typeof (SerializedColumns<>).MakeGenericType(fromType);

            return (ISerializedColumns) kernel.Get(columnSerializerType);
        }
    }
}
