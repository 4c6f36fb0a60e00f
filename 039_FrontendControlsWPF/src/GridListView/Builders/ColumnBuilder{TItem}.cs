  /*
   * Sets up the grid columns for lists of TItem items. Callers register default columns, header
   * overrides, extra columns and icon columns in several ways: by string id through the property
   * mapper or descriptor builder, by property lambda through the item's db mapper, or through a
   * related item's mapper. CreateColumnManager then gives a new manager the object path, the
   * availability check, the builder's configuration and the column filter manager. Column filters
   * are built lazily and read the builder's current filter manager when first used.
   * GetAttributesForColumnDefinitions turns chosen columns back into the db attribute definitions
   * they need.
   */
  using Frontend.Infrastructure;
  using Frontend.Controls.WPF.GridListView.AddRemoveColumns;
  using Frontend.Controls.WPF.GridListView.ColumnFilters;
  using Infrastructure;
  using Infrastructure.Extensions;
  using Infrastructure.ORM;
  using Infrastructure.ORM.Attribute;
  using Infrastructure.ORM.Internal;
  using Infrastructure.ORM.Property;
  using Infrastructure.ORM.Property.Mapper;
  using System;
  using System.Collections.Generic;
  using System.Diagnostics;
  using System.Linq;
  using System.Linq.Expressions;
  using System.Windows;
  using System.Windows.Media;
  
  namespace Frontend.Controls.WPF.GridListView.Builders
  {
      public class ColumnBuilder<TItem> : ColumnBuilder, IColumnBuilder<TItem>, IColumnBuilder
          where TItem : DbParametricItem
      {
          protected IItemPropertyMapper<TItem> PropertyMapper { get; }
          protected string ObjectPath { get; private set; }
          private readonly IItemPropertyMapperAttributeDescriptorBuilder<TItem> descriptorBuilder;
          private readonly Frontend.Infrastructure.IInjectionFactory<IColumnManager<TItem>> createColumnManager;
          private readonly IDbItemMapper<TItem> dbMapper;
          /// <summary>
          /// Not readonly because DisableColumnFilters replaces it; lazily built filter lists read
          /// this field only when first evaluated, so they see whichever manager is set at that
          /// moment.
          /// </summary>
          private IColumnFilterManager<TItem> columnFilterManager;
  
          public ColumnBuilder(
              IItemPropertyMapper<TItem> propertyMapper,
              IItemPropertyMapperAttributeDescriptorBuilder<TItem> descriptorBuilder,
              Frontend.Infrastructure.IInjectionFactory<IColumnManager<TItem>> createColumnManager,
              IColumnFilterManager<TItem> columnFilterManager) 
              : base(createColumnManager)
          {
              // The db mapper is taken from the shared factory for TItem rather than injected;
              // every lambda-based overload resolves its property through it.
              this.dbMapper = DbItemMapperFactory.Instance.Get<TItem>();
              this.PropertyMapper = propertyMapper;
              this.descriptorBuilder = descriptorBuilder;
              this.createColumnManager = createColumnManager;
              this.columnFilterManager = columnFilterManager;
              // Stays empty until RegisterObjectPathForNewColumns is called, so columns added
              // before that get an empty path.
              this.ObjectPath = string.Empty;
          }
  
          public void DisableColumnFilters()
          {
              // Managers created after this get the empty filter manager; managers already created
              // keep the one registered with them.
              this.columnFilterManager = new EmptyColumnFilterManager<TItem>();
          }
  
          public void RegisterObjectPathForNewColumns(string newObjectPath)
          {
              // Trailing dots are trimmed, so "Owner.", "Owner.." and "Owner" all give the path
              // "Owner".
              this.ObjectPath = newObjectPath.TrimEnd('.');
          }
  
          public void SetDefaultColumn(string stringId)
          {
              // The id is looked up recursively, so ids of nested properties are accepted too.
              var columnAttribute = PropertyMapper.GetPropertyRecursiveById(stringId);
              SetDefaultColumnInfo(columnAttribute);
          }
  
          public void SetDefaultColumns(IEnumerable<string> stringIds)
          {
              foreach (var stringId in stringIds)
              {
                  this.SetDefaultColumn(stringId);
              }
          }
  
          public void SetDefaultColumn<TProperty>(Expression<Func<TItem, TProperty>> sourcePropertyLambda, int? width)
          {
              DbAttributeDefinition columnAttribute = dbMapper.GetProperty(sourcePropertyLambda);
              SetDefaultColumnInfo(columnAttribute, width);
          }
  
          /// <summary>
          /// If no sensible name exists in the db - we might need to choose our own
          /// </summary>
          public void OverrideColumnHeader<TProperty>(Expression<Func<TItem, TProperty>> sourcePropertyLambda, string header)
          {
              DbAttributeDefinition columnAttribute = dbMapper.GetProperty(sourcePropertyLambda);
              // The override is keyed by the property's string id, the same id the column is known
              // by.
              ColumnHeaderOverrides.Add(columnAttribute.StringId, header);
          }
  
          public void AddExtraColumn(AttributeDefinition attributeDefinition)
          {
              // The definition becomes a column without descriptor context and with empty texts,
              // using the current object path and a lazily built filter list for its id.
              var index = AttributeGridListViewColumnDefinition.CreateFromDefinitionWithoutContext(attributeDefinition, attributeDefinition.AttributeGroup, "", "", "", ObjectPath, CreateColumnFilterForDescriptor(attributeDefinition.StringId), "");
              base.AddExtraColumn(index);
          }
  
          public void AddExtraColumn(string id)
          {
              var descriptor = descriptorBuilder.GetAttributeDescriptorByStringId(id);
              // Unlike the definition overload, the id is resolved through the descriptor builder,
              // and the column is placed at the next free position.
              var column = new AttributeGridListViewColumnDefinition(descriptor, ObjectPath, CreateColumnFilterForDescriptor(descriptor.StringId))
              {
                  DefaultPosition = GetNextFreeCurrentPosition()
              };
              base.AddExtraColumn(column);
          }
  
          public void SetDefaultColumn<TProperty>(Expression<Func<TItem, TProperty>> sourcePropertyLambda, int? width, DataTemplate customDataTemplate)
          {
              DbAttributeDefinition columnAttribute = dbMapper.GetProperty(sourcePropertyLambda);
              SetDefaultColumnInfo(columnAttribute, width, customDataTemplate);
          }
  
          public void SetDefaultColumn<TProperty>(Expression<Func<TItem, TProperty>> sourcePropertyLambda)
          {
              DbAttributeDefinition columnAttribute = dbMapper.GetProperty(sourcePropertyLambda);
              SetDefaultColumnInfo(columnAttribute);
          }
  
          public void SetDefaultColumn<TProperty>(Expression<Func<TItem, TProperty>> sourcePropertyLambda, int width)
          {
              DbAttributeDefinition columnAttribute = dbMapper.GetProperty(sourcePropertyLambda);
              SetDefaultColumnInfo(columnAttribute, width);
          }
  
          public void SetDefaultColumn<TRelatedItem, TProperty>(Expression<Func<TItem, TRelatedItem>> relatedPropertyLambda, Expression<Func<TRelatedItem, TProperty>> sourcePropertyLambda, int? width = null, DataTemplate customTemplate = null)
              where TRelatedItem : DbParametricItem
          {
              // If either the related mapper or its property is missing, the request is dropped
              // without a column being added.
              var columnAttribute = PropertyMapper.GetRelatedMapper(relatedPropertyLambda)?.GetProperty(sourcePropertyLambda);
              if (columnAttribute == null)
              {
                  return;
              }
              SetDefaultColumnInfo(columnAttribute, width, customTemplate);
          }
  
          public void AddIconFor<TValueType>(string attributeStringId, Func<TValueType, string> func, bool setAsDefault)
          {
              // An unknown id is ignored, so no icon column is added for it.
              if (!PropertyMapper.TryGetPropertyRecursiveById(attributeStringId, out var columnAttribute))
              {
                  return;
              }
  
              base.AddIconFor(columnAttribute, func, setAsDefault);
          }
  
          public void AddIconFor(string attributeStringId, Func<bool, string> func)
          {
              // Shorthand for a bool attribute whose icon column is always set as a default.
              AddIconFor<bool>(attributeStringId, func, true);
          }

          public void AddIconFor<TValueType>(string attributeStringId, string label, Func<TItem, TValueType> lambdaFunction, Func<TValueType, string> func, bool setAsDefault)
          {
              // This icon column has no stored property behind it: the definition computes its
              // value from the item with lambdaFunction and declares no dependent definitions.
              var columnAttribute = new FunctionAttributeDefinition<TItem, TValueType>(attributeStringId, label.ToFormattableOrEmpty(), lambdaFunction, Enumerable.Empty<AttributeDefinition>());
              base.AddIconFor(columnAttribute, func, setAsDefault);
          }
          public void AddIconFor<TValueType>(string attributeStringId, string label, Func<TItem, TValueType> lambdaFunction, Func<TValueType, ImageSource> func, bool setAsDefault)
          {
              var columnAttribute = new FunctionAttributeDefinition<TItem, TValueType>(attributeStringId, label.ToFormattableOrEmpty(), lambdaFunction, Enumerable.Empty<AttributeDefinition>());
              base.AddIconFor(columnAttribute, func, setAsDefault);
          }
  
          public void AddIconFor<TProperty>(Expression<Func<TItem, TProperty>> sourcePropertyLambda, Func<TProperty, string> func, bool setAsDefault)
          {
              DbAttributeDefinition columnAttribute = dbMapper.GetProperty(sourcePropertyLambda);
              base.AddIconFor(columnAttribute, func, setAsDefault);
          }

          public IColumnManager<TItem> CreateColumnManager(string key)
          {
              // Each call yields a fresh manager. The object path and availability check are
              // registered before Configure runs with the given key. The filter manager in use at
              // this moment is registered last, and only then is HasCreatedManager set.
              var manager = this.createColumnManager.Create();
              manager.RegisterObjectPath(ObjectPath);
              manager.RegisterIsAvailableFunc(this.IsAvailable);
              Configure(manager, key);
              manager.RegisterColumnFilterManager(this.columnFilterManager);
              HasCreatedManager = true;
              return manager;
          }

          public IEnumerable<DbAttributeDefinition> GetAttributesForColumnDefinitions(IEnumerable<IGridListViewColumnDefinition> columns)
          {
              // Collects the definitions behind the given columns, whether found in the property
              // mapper or among the extra columns.
              var columnAttributes = new List<global::Infrastructure.ORM.IAttributeDefinition>();
              foreach (var colDef in columns)
              {
                  // if we locate it in every column - fine - it is AttributeDefinition
                  if (PropertyMapper.TryGetPropertyRecursiveById(colDef.StringId, out var defFromProps))
                  {
                      columnAttributes.Add(defFromProps);
                  }
                  else
                  {
                      // if we do not find it in columns - it is one of the extra columns - it can be AttributeDefinition or FunctionAttributeDefinition
                      var extColDef = ExtraColumns.OfType<AttributeGridListViewColumnDefinition>()
                          .FirstOrDefault(c => c.Equals(colDef));
                      // An extra column that matches by Equals but has no attribute definition
                      // adds nothing, so the column needs no db data.
                      if (extColDef?.AttributeDefinition != null)
                      {
                          columnAttributes.Add(extColDef.AttributeDefinition);
                      }
                  }
              }

              // The result is the plain db definitions plus the dependents of definitions that
              // declare them, with Union dropping repeats. For example, a definition depending on
              // A and B, together with a column for A, yields A once and B.
              return columnAttributes
                  .OfType<DbAttributeDefinition>()
                  .Union(columnAttributes
                      .OfType<IHasDependentDbAttributeDefinitions>()
                      .SelectMany(def => def.DependentDefinitions))
                  .ToList();
          }
  
          public IColumnFilterManager<TItem> GetColumnFilterManager()
          {
              return this.columnFilterManager;
          }

          protected Lazy<FiltersViewModel> CreateColumnFilterForDescriptor(string id)
          {
              // The lambda reads the field when the filter list is first needed, not when the
              // column is made, so a later DisableColumnFilters still applies.
              return new Lazy<FiltersViewModel>(() => new FiltersViewModel(this.columnFilterManager.GetApplicableFilters(id)));
          }
  
          [Conditional("DEBUG")]
          private void ThrowIfObjectPathExists()
          {
              if (!string.IsNullOrEmpty(ObjectPath))
              {
                  ColumnBuilderThrowHelper.ThrowIfReusingBuilderInstance("ObjectPath");
              }
          }
      }
  }
