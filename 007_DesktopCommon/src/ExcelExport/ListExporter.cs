/*
 * Exports grid list columns to Excel in one of two ways: from a filtered database query for an
 * entity type, or from an in-memory list of row objects. Both ways keep only included, non-image
 * columns, ordered by CurrentPosition. The database way turns attribute columns into Excel columns
 * through descriptors and lets an entity-specific exporter fill a started Excel instance. Excel
 * and join-count errors on that way are reported through the lazily resolved error presenter. The
 * list way reads each cell by reflection into a label row, per-column format codes and a
 * row-by-column value matrix, then hands these to a static export call.
 */
namespace Desktop.Common.ExcelExport
{
using System;
using System.Collections.Generic;
using System.Linq;
using Frontend.Controls.WPF;
using Frontend.Controls.WPF.GridListView;
using Frontend.Controls.WPF.GridListView.Builders;
using Frontend.Controls.WPF.Lists;
using Infrastructure.Helpers;
using ReflectionHelper = Infrastructure.Helpers.ReflectionHelper;
using Infrastructure.ORM;
using Infrastructure.ORM.Attribute;
using Infrastructure.ORM.Property;
using Integration.Office;
using Integration.Office.ExcelExport;
using Integration.Office.ExcelExport.ExcelColumns;
using Languages;

public class ListExporter : IListExporter
{
   /// <summary>
   /// Creates a descriptor builder per entity type, which maps an attribute definition to the
   /// descriptor that an ExcelColumn wraps.
   /// </summary>
   private readonly IItemPropertyMapperAttributeDescriptorBuilderFactory descriptorBuilderFactory;
   /// <summary>
   /// Value is read only inside the catch blocks, so the presenter is resolved only when an export
   /// fails.
   /// </summary>
   private readonly Lazy<IErrorPresenter> errorpresenter;

   public ListExporter(IItemPropertyMapperAttributeDescriptorBuilderFactory descriptorBuilderFactory, Lazy<IErrorPresenter> errorpresenter)
   {
      this.descriptorBuilderFactory = descriptorBuilderFactory;
      this.errorpresenter = errorpresenter;
      }

   /// <summary>
   ///    Exports the given columns from the filtered database given object to Excel and diplays the result.
   /// </summary>
   /// <param name="title">The title of the Excel export</param>
   /// <param name="entity">The filetered database entity</param>
   /// <param name="columnDefinitions">The column definitions. Only the included columns will be exported.</param>
   /// <param name="listFilter">A listFilter what is applied on the database search already.</param>
   public void ExportToExcelFromDatabase(string title, Type entity, GridListViewColumnDefinitionCollection columnDefinitions,
      DbFilter listFilter)
   {
      // The wait cursor stays up through Excel startup and export, and is disposed even if an
      // uncaught exception escapes.
      using (new WaitCursor())
      {
          // Image formats are dropped, and ordering by CurrentPosition fixes the left-to-right
          // order of the Excel columns.
          var exportAttributes = columnDefinitions.Where(d => d.IsIncluded &&
             d.DataFormat != ListViewColumnDataFormat.ImageAsString &&
             d.DataFormat != ListViewColumnDataFormat.ImageSource).OrderBy(d => d.CurrentPosition).ToArray();

         // Only AttributeGridListViewColumnDefinition columns are kept, so any other included
         // column kind is not exported on this path.
         var attributesToExport = (from column in exportAttributes.OfType<AttributeGridListViewColumnDefinition>()
            select column.AttributeDefinition).ToList();

         // AllowUserControl is set before StartExcel, and the wrapper is disposed after success or
         // after a handled error.
         using (var excelWrapper = new ExcelWrapperBase { AllowUserControl = true })
            try
            {
               // Excel must be started before the exporter writes into the wrapper; ShowExcel is
               // reached only if Export returns without throwing.
               excelWrapper.StartExcel();

               var exporter = ExcelExportFactory.Create(entity);

               // A new descriptor builder is created for each attribute, and the Excel columns
               // keep the order of attributesToExport.
               var excelColumns = (from attribute in attributesToExport
                  select
                     new ExcelColumn(this.descriptorBuilderFactory.Create(entity).GetAttributeDescriptorForAttributeDefinition(attribute))).ToList();
               
               exporter.Export(excelWrapper, title,excelColumns,listFilter);
               excelWrapper.ShowExcel();
            }
            catch (ExcelWrapperException ex)
            {
               // Shows the wrapper's message, plus the inner exception's message when one exists;
               // otherwise the detail is null.
               this.errorpresenter.Value.PresentError(Language.GetLang("LANG_ERROR"), ex.Message, ex.InnerException?.Message);

            }
            catch (TooManyJoinsException)
            {
               // Other exception types are not caught here and propagate to the caller once the
               // wrapper and wait cursor are disposed.
               this.errorpresenter.Value.PresentError(Language.GetLang("LANG_ERROR"), Language.GetLang("LANG_TO_MANY_COLUMNS",300), string.Empty);
            }

      }
   }
   
    /// <summary>
    /// Uses the same column selection as the database export, but keeps every included non-image
    /// column kind, and reads each cell value by reflection through GetData.
    /// </summary>
    public void ExportToExcelFromList(string title, GridListViewColumnDefinitionCollection columnDefinitions, IList<object> objects)
    {
        using (new WaitCursor())
        {

          var exportAttributes = columnDefinitions.Where(d => d.IsIncluded && 
             d.DataFormat != ListViewColumnDataFormat.ImageAsString &&
             d.DataFormat != ListViewColumnDataFormat.ImageSource).OrderBy(d => d.CurrentPosition).ToArray();
         // Sized rows by columns: for example, 3 objects and 2 columns give data[3,2], labels[1,2]
         // and formats[2]; an empty list still yields one label row.
         var data = new object[objects.Count, exportAttributes.Length];
         var labels = new string[1, exportAttributes.Count()];
         var formats = new string[exportAttributes.Count()];
         var i = 0;
         foreach (var col in exportAttributes)
         {
            labels[0, i] = col.Label;
            // Each column's format becomes a short code at the same index as its label; an
            // unlisted format throws before any row data is read.
            switch (col.DataFormat)
            {
               case ListViewColumnDataFormat.Boolean:
                  formats[i] = @"C";
                  break;
               case ListViewColumnDataFormat.Integer:
                  formats[i] = @"I";
                  break;
               case ListViewColumnDataFormat.Numeric:
                  formats[i] = @"N";
                  break;
               case ListViewColumnDataFormat.Text:
               case ListViewColumnDataFormat.EditableText:
                  formats[i] = @"L";
                  break;
               case ListViewColumnDataFormat.Date:
                  formats[i] = @"D";
                  break;
               case ListViewColumnDataFormat.DateTime:
                  formats[i] = @"DT";
                  break;
               case ListViewColumnDataFormat.Color:
               case ListViewColumnDataFormat.EditableColor:
                  formats[i] = @"Color";
                  break;
               case ListViewColumnDataFormat.ImageAsString:
               case ListViewColumnDataFormat.ImageSource:
                  formats[i] = @"Image";
                  break;
               case ListViewColumnDataFormat.Currency:
                  formats[i] = "Price";
                  break;
               default:
                  throw new InvalidOperationException(string.Format("Unknown ListViewColumnDataFormat value {0}", col.DataFormat));
            }
            i++;
         }

         var newRowIndex = 0;
         // Rows are filled in list order, and the column index restarts for each row, so data[r,c]
         // holds column c of object r.
         foreach (var rowObject in objects)
         {
            var newColumnIndex = 0;
            foreach (var colDef in exportAttributes)
            {
               data[newRowIndex, newColumnIndex++] = GetData(rowObject, colDef);
            }
            newRowIndex++;
         }

         // Passes the single header row, the value matrix, the title and the format codes to the
         // static export.
         Integration.Excel.ExcelWrapperBase.ExportToExcel(labels, data, title, formats);

      }
   }

   /// <summary>
   /// Reads one cell value for a row object, either by invoking a configured method or by following
   /// the binding path.
   /// </summary>
   private object GetData(object obj, IGridListViewColumnDefinition colDef)
   {
      if (!string.IsNullOrEmpty(colDef.MethodName))
      {
         // The method target is the object found at ObjectPath, or the row itself when the column
         // has no object path.
         var data = (object)(colDef.HasObjectPath ? ReflectionHelper.GetPropertyValueByPath(obj, colDef.ObjectPath) :
                             obj);

         // A null target returns null for the cell instead of invoking the method.
         if (data == null)
            return null;

         return ReflectionHelper.InvokeMethod<object>(data, colDef.MethodName, colDef.MethodParameter);
      }
      // Without a method name, the value is read along BindingPath.
      return ReflectionHelper.GetPropertyValueByPath(obj, colDef.BindingPath);
   }
}
}
