using System;
using System.Collections.Generic;
using System.Linq;
using Domain.DynGui;
using Infrastructure.ORM;
using Infrastructure.ORM.Attribute;
using Infrastructure.ORM.Property;
using Infrastructure.ORM.Property.Mapper;

namespace SYVARO.ExcelExport
{
  /// <summary>
  ///   Used to build <see cref="IExcelColumnBuilder"/> classes from <see cref="ItemPropertyMapper"/> classes
  /// </summary>
  /// <typeparam name="TItem">Type of item to build Excel columns for</typeparam>
  public class ItemPropertyMapperExcelColumnBuilder<TItem> : IExcelColumnBuilder
    where TItem : DbParametricItem, new()
  {
    private readonly AvailableAttributeHierarchyBuilder allAttributesBuilder;

    /// <summary>
    ///   Constructor
    /// </summary>
    /// <param name="allAttributesBuilder"><see cref="AvailableAttributeHierarchyBuilder"/> instance to build and filter all available attributes</param>
    /// <param name="singleAttributeBuilder"><see cref="ItemPropertyMapperAttributeDescriptorBuilder"/> instance to build specific attribute descriptor</param>
    public ItemPropertyMapperExcelColumnBuilder(
      AvailableAttributeHierarchyBuilder allAttributesBuilder,
      ItemPropertyMapperAttributeDescriptorBuilder singleAttributeBuilder)
    {
      SingleAttributeBuilder = singleAttributeBuilder;
      this.allAttributesBuilder = allAttributesBuilder;
    }
    public ItemPropertyMapperAttributeDescriptorBuilder SingleAttributeBuilder { get; }

    /// <summary>
    ///   Returns all available attribute columns
    /// </summary>
    public IEnumerable<IAttributeDescriptor> GetAllAttributeDescriptors()
    {
      var filtered =
        this.allAttributesBuilder.GetavailableAttributesAsFlatList()
            .ToList();
      // Image attributes from the dynamic GUI are kept only when the item type has a custom
      // handler able to load dynamic GUI attributes; otherwise they are removed.
      if (
        !ItemPropertyMapperManager.GetInstance<TItem>()
          .GetCustomAttributeHandlerTypes()
          .Any(customHandler =>
            customHandler != null && typeof(IDynamicGuiAttributesItemLoader).IsAssignableFrom(customHandler)))
      {
        filtered = filtered.Where(def =>
          !def.Attribute.IsDynGui() || def.Attribute.GetDynGuiFieldDefinition().Type!=Infrastructure.FieldDataType.IMAGE ).ToList();
      }
      // Attributes with neither a label nor a long label are dropped because they could not be
      // named in the editor.
      return filtered
        .Where(def => !string.IsNullOrEmpty(def.Attribute.Label) || !string.IsNullOrEmpty(def.Attribute.LongLabel));
    }

    /// <summary>
    ///   Returns available attributes from <see cref="GetAllAttributeDescriptors" /> and wraps them in
    ///   <see cref="ExcelColumnEditorAttribute" /> wrapper
    /// </summary>
    public IEnumerable<ExcelColumnEditorAttribute> GetAllAttributeDescriptorsForEditor()
    {
      // Materialised so the editor receives a fixed list rather than a query that would run again
      // on each enumeration.
      return
        GetAllAttributeDescriptors()
          .Select(def => new ExcelColumnEditorAttribute(def))
          .ToList();
    }

    /// <summary>
    ///   Returns <see cref="IAttributeDescriptor" /> object for specified column id
    /// </summary>
    /// <param name="stringId"></param>
    /// <returns></returns>
    public IAttributeDescriptor GetAttributeDescriptorForColumnId(string stringId)
    {
      // Resolves the id stored after "s|" in a saved column definition; may return null, which the
      // deserializer treats as an unknown column.
      return SingleAttributeBuilder.GetAttributeDescriptorByStringId(stringId);
    }
  }
}
