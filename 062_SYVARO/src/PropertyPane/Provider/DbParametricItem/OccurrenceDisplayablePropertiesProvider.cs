/*
 * Supplies the property pane with everything it shows for one Occurrence: icon, title, audit
 * subtitle, grouped property rows, read-only rules and save guards. DescideType sorts the
 * occurrence into one of four kinds from the user's system rights, system membership and room, and
 * stores the result in the shared image, title and type fields. Icon, Label and the group
 * collection read those fields, so each of them calls DescideType first. BuildGroupCollection lays
 * out general, connection, article-level, classification and DynGui groups. A nested command
 * creates a product for the occurrence's article and hands it back to the pane.
 */
using Frontend.Controls.WPF.Property;
using Infrastructure.Property.Model;

namespace SYVARO.PropertyPane.Provider.DbParametricItem
{
  using System;
  using System.Collections.Generic;
  using System.Globalization;
  using System.Linq;
  using System.Windows;
  using System.Windows.Input;
  using System.Windows.Media;

  using Desktop.Articles;
  using Desktop.Common.DynGui.GuiElements;
  using Frontend.WPF.Dialogs;
  using Frontend.WPF.Icons;

  using Infrastructure.Data;
  using Infrastructure.DynGUI;
  using Infrastructure.ORM;
  using Infrastructure.ORM.Attribute;
  using Infrastructure.ORM.Persistence;
  using Infrastructure.ORM.Property.Mapper;

  using Domain;
  using Domain.DynGui;

  using Torvoza.Galtenix.Classes;
  using Torvoza.Galtenix.Language;
  using Torvoza.Galtenix.Library;

  using Desktop.Common.Commands;

  using Desktop.Common.Notification;

  using Frontend.Controls.WPF.DynGui;

  using SYVARO.Managers;
  using SYVARO.Occurrences.Commands;
  using SYVARO.Products.Commands;
  using Infrastructure.Extensions;

  using StringExtensions = Infrastructure.Extensions.StringExtensions;
  using IProject = Domain.IProject;
  using Occurrence = Domain.Occurrence;

  public class OccurrenceDisplayablePropertiesProvider : DbParametricItemDisplayablePropertiesProvider<Occurrence>
  {
    /// <summary>
    /// Captured once when the provider is built, whereas IsReadOnly reads CurrentUser again on each
    /// call.
    /// </summary>
    private readonly IProject project = ProjectBase.CurrentInstance;

    private readonly IUserPermission user = ProjectBase.CurrentInstance.CurrentUser;

    /// <summary>
    /// Set by DescideType; Icon returns it after refreshing it.
    /// </summary>
    private ImageSource image;

    /// <summary>
    /// Cached by GetProductAttribute, so the product row is built only once per provider.
    /// </summary>
    private AttributeDefinition productattribute;

    private string title;

    /// <summary>
    /// Stays OccurrenceInRoom until DescideType runs; GetDisplayablePropertyDefinitions never calls
    /// DescideType but passes all=true, so the default does not matter there.
    /// </summary>
    private OccurrenceType type = OccurrenceType.OccurrenceInRoom;

    public OccurrenceDisplayablePropertiesProvider(Occurrence forItem)
      : base(forItem, new SqlExecuter())
    {
    }

    /// <summary>
    /// Decides which type-dependent rows BuildGroupCollection includes and which icon and title are
    /// shown.
    /// </summary>
    private enum OccurrenceType
    {
      OccurrenceInRoom = 0,
      SystemComponent = 1,
      Component = 2,
      Occurrence = 3
    }

    /// <summary>
    /// Reclassifies on every read, so the icon follows changes to room, rights or system
    /// membership.
    /// </summary>
    public override object Icon
    {
      get
      {
        this.DescideType();
        return this.image;
      }
    }

    public override bool IsReadOnly
    {
      get
      {
        return this.Item.IsReadOnly(ProjectBase.CurrentInstance.CurrentUser);
      }
    }

    /// <summary>
    /// Reclassifies on every read, like Icon, and returns the title built for the matching kind.
    /// </summary>
    public override string Label
    {
      get
      {
        this.DescideType();
        return this.title;
      }
    }

    public override string SubTitle
    {
      get
      {
        // Reads the audit properties from a freshly created mapper on each access.
        var mapper = (OccurrencePropertyMapper)Frontend.Infrastructure.LegacyItemPropertyMapperFactory.Create<Occurrence>();
        var crby = mapper.CreatedByProperty;
        var crdate = mapper.CreatedProperty;
        var upby = mapper.UpdatedByProperty;
        var update = mapper.UpdatedProperty;

        // Returns an empty subtitle unless all four audit attributes are present, so a half-filled
        // subtitle never appears.
        if (!this.Item.HasAttribute(crdate)
            || !this.Item.HasAttribute(crby)
            || !this.Item.HasAttribute(update)
            || !this.Item.HasAttribute(upby))
        {
          return string.Empty;
        }

        // Produces two lines: the created label with its date and author, then the updated label
        // with its date and author.
        return StringExtensions.FormatWith(
          "{0} {1} {2}\n{3} {4} {5}",
          Torvoza.Galtenix.Language.Language.GetLang("LANG_CREATED"),
          this.Item.GetValue(crdate),
          this.Item.GetValue(crby),
          Torvoza.Galtenix.Language.Language.GetLang("LANG_UPDATED"),
          this.Item.GetValue(update),
          this.Item.GetValue(upby));
      }
    }

    public override bool Save()
    {
      // Saving is refused outright when related data is read-only; false is returned without
      // reaching the base save.
      if (!this.Item.IsRelatedDataReadOnly)
      {
        return base.Save();
      }

      return false;
    }

    public override bool SaveMultiple(IEnumerable<IDisplayablePropertiesProvider> providers)
    {
      // Every provider must be an OccurrenceDisplayablePropertiesProvider, or the Cast throws. A
      // single read-only item blocks the whole batch: with three providers and one read-only,
      // nothing is saved.
      if (providers.Cast<OccurrenceDisplayablePropertiesProvider>().Select(p => p.Item).Any(i => i.IsRelatedDataReadOnly))
      {
        return false;
      }

      return base.SaveMultiple(providers);
    }

    /// <inheritdoc />
    public override IDisplayablePropertiesGroupCollection GetDisplayablePropertiesGroupCollection(ItemPropertyMapper<Occurrence> mapper)
    {
      // Classifies first so the quantity, system and classification rows match the current state
      // of the item.
      this.DescideType();
      return this.BuildGroupCollection(mapper, false);
    }

    /// <inheritdoc />
    public override IList<IDisplayablePropertyDefinition> GetDisplayablePropertyDefinitions()
    {
      var itemMapper = Frontend.Infrastructure.LegacyItemPropertyMapperFactory.Create<Occurrence>();
      var mapper = (OccurrencePropertyMapper)itemMapper;
      // Passing all=true includes every type-dependent row, so the list covers each occurrence
      // kind.
      var list = this.BuildGroupCollection(itemMapper, true).Definitions.ToList();

      // Adds the base properties of the article's level without duplicating ones already in the
      // list.
      list.AddRangeUnique(
        mapper.GetRelatedMapper(o => o.Article)
          .GetRelatedMapper(a => a.Level)
          .GetBaseProperties());

      // Audit and system-count properties appear in no group but are added here so they are still
      // available as definitions.
      list.Add(mapper.CreatedByProperty);
      list.Add(mapper.CreatedProperty);
      list.Add(mapper.UpdatedByProperty);
      list.Add(mapper.UpdatedProperty);
      list.Add(mapper.MemberInNumberOfSystemsProperty);

      return list.Cast<IDisplayablePropertyDefinition>().ToList();
    }

    public override bool IsPropertyReadOnly(IDisplayablePropertyDefinition definition)
    {
      // DynGui rows wrap definitions in proxies; unwrapping lets the same StringId rules apply to
      // both forms.
      var ad = definition as AttributeDefinition;
      var adp = definition as DisplayableAttributeDefinitionProxy;
      if (adp != null)
      {
        ad = adp.Definition;
      }

      if (ad != null)
      {
        // Case-insensitive prefix test; these fields follow only the related-data lock, and the
        // sub-occurrence rule below is skipped for them.
        if (ad.StringId.StartsWith("occurrence_data_", true, CultureInfo.CurrentCulture))
        {
          return this.Item.IsRelatedDataReadOnly;
        }

        if (definition is DbRelationAttributeDefinition<Product>)
        {
          // The product link locks once procurement has moved past NotDecided, even if related
          // data is writable.
          return this.Item.IsRelatedDataReadOnly || this.Item.ProcurementStage > (byte)ProcurementStage.NotDecided;
        }

        // A case-sensitive match; an article-id field is editable only while it already holds a
        // value and is read-only when it is null.
        if (ad.StringId.StartsWith("occurrence_") && ad.StringId.EndsWith("_article_id"))
        {
          return this.Item.GetValue(ad) == null;
        }
      }


      var mapper = (OccurrencePropertyMapper)Frontend.Infrastructure.LegacyItemPropertyMapperFactory.Create<Occurrence>();

      // Reached only when no attribute rule above returned.
      if (definition.Equals(mapper.GetProperty(x => x.Comment)))
      {
        // The comment locks for users with read-only equipment rights or once procurement is past
        // NotDecided.
        return this.user.EquipmentRights == (byte)EquipmentRights.Read
               || this.Item.ProcurementStage > (byte)ProcurementStage.NotDecided;
      }

      // Sub-occurrences lock every remaining property; otherwise the base rules decide.
      return this.Item.IsSubOccurrence || base.IsPropertyReadOnly(definition);
    }

    private IDisplayablePropertiesGroupCollection BuildGroupCollection(ItemPropertyMapper<Occurrence> mapper, bool all)
    {
      var collection = new DisplayablePropertiesGroupCollection();
      var properties = mapper.GetAllProperties();
      var lsg = new DisplayablePropertiesGroup(Language.GetLang("LANG_GENERAL_MARKS"));

      // The number row needs both values non-empty; if either is missing the row is left out.
      if (!string.IsNullOrEmpty(this.Item.RunNo) && !string.IsNullOrEmpty(this.Item.ClassificationNumber))
      {
        lsg.AddRow(mapper.GetProperty(x => x.RunNo).WithWidth(60), mapper.GetProperty(x => x.ClassificationNumber));
      }

      // System components hide the quantity row unless all rows are requested.
      if (all || this.type != OccurrenceType.SystemComponent)
      {
        lsg.AddRow(mapper.GetProperty(x => x.Quantity), mapper.GetProperty(x => x.ExistingQuantity));
      }

      lsg.AddRow(mapper.GetProperty(x => x.Owner));
      lsg.AddRow(mapper.GetProperty(x => x.Priority));
      lsg.AddRow(this.GetProductAttribute(mapper));

      var comment = mapper.GetProperty(x => x.Comment);
      // Shown as a text box instead of the control the mapper would otherwise pick.
      comment.ControlType = ControlType.TextBox;
      lsg.AddRow(comment);

      collection.AddGroup(lsg);

      var connections = new DisplayablePropertiesGroup(Language.GetLang("LANG_CONNECTIONS"));
      var room = this.DisplayablePropertyBuilder.GetCommandAttribute(x => x.Room, mapper, Language.GetLang("LANG_ROOM"), Language.GetLang("LANG_OCCURRENCE"), new AssignRoomToOccurrenceCommand(Mediator.Instance, new SqlExecuter(), this.project), x => x.FunctionNumberAndName);
      // When the room is set to null, the occurrence's RoomEquipmentType is cleared as well.
      this.OverrideSetValue(room, (definition, occurrence, value) =>
        {
          if (value == null)
          {
            occurrence.RoomEquipmentType = null;
          }
        });

      room.ControlType = ControlType.DragDropTreeView;
      connections.AddRow(room);

      // No command is passed, and the row is marked read-only, so the article can be shown but not
      // assigned here.
      var article = this.DisplayablePropertyBuilder.GetCommandAttribute(x => x.Article, mapper, Language.GetLang("LANG_ARTICLE"), Language.GetLang("LANG_OCCURRENCE"), null, x => x.NumberAndName);

      article.ControlType = ControlType.DragDropTreeView;
      article.IsReadOnly = true;
      connections.AddRow(article);

      var subArticleCategories = ProjectBase.CurrentInstance.Cache.Items<SubArticleCategory>();
      if (this.Item.Article != null)
      {
        // Only sub-article categories inherited by the article's level keep their property.
        var levelSubArticleCategories = ArticleLevelInheritedPropertiesManager.Instance.GetSubArticleCategories(this.Item.Article).ToList();
        var levelProperties = properties.OfType<DbRelationOptionsAttributeDefinition<Occurrence, Article>>().Cast<AttributeDefinition>().ToList();

        // Example: categories A, B and C exist and the level inherits A and C, so B's property is
        // removed and the properties for A and C remain.
        foreach (SubArticleCategory category in subArticleCategories)
        {
          var attr = mapper.GetExtraRelatedPropertyDefinition<Article>(category.Id);

          if (!levelSubArticleCategories.Contains(category))
          {
            levelProperties.Remove(attr);
          }
        }


        if (levelProperties.Any())
        {
          // The group takes its title from the first remaining property's category.
          var group = new DisplayablePropertiesGroup(levelProperties.First().Category);
          levelProperties.ForEach(group.AddRow);
          collection.AddGroup(group);
        }
      }

      // System membership rows show for system components and components; the classification group
      // below shows for system components only.
      if (all || this.type == OccurrenceType.SystemComponent || this.type == OccurrenceType.Component)
      {
        connections.AddRow(properties.FirstOrDefault(x => x.StringId == "system_membership"));
        connections.AddRow(properties.FirstOrDefault(x => x.StringId == "is_base_for_systems"));
        connections.AddRow(properties.OfType<DbRelationOptionsAttributeDefinition<Occurrence, PrimarySystem>>().Cast<AttributeDefinition>().FirstOrDefault());

        if (all || this.type == OccurrenceType.SystemComponent)
        {
          var classificationGroup = new DisplayablePropertiesGroup(Language.GetLang("LANG_CLASSIFICATION"));
          foreach (ClassificationType classificationSettings in ((OccurrencePropertyMapper)mapper).Settings.ClassificationTypes)
          {
            // The group title is the coding label when the type gives numbers, and the
            // classification label otherwise.
            var att = this.DisplayablePropertyBuilder.GetCommandAttribute<ClassificationEntry>(classificationSettings, mapper, classificationSettings.Name, classificationSettings.IsNumberGiving ? Language.GetLang("LANG_CODING") : Language.GetLang("LANG_CLASSIFICATION"), new SetSystemClassificationCommand(Mediator.Instance, classificationSettings), classification => classification.CodeAndName);
            classificationGroup.AddRow(att);
          }

          collection.AddGroup(classificationGroup);
        }
      }

      // Added after the article-level and classification groups, which were added earlier.
      collection.AddGroup(connections);

      // A null filter leaves every DynGui property in place.
      var filter = ArticleLevelInheritedPropertiesManager.Instance.GetViewFilter(this.Item.Article);

      IEnumerable<AttributeDefinition> occProperties = properties.Where(def => def.IsDynGui());
      if (filter != null)
      {
        occProperties = occProperties.Where(phi => filter.IncludeProperty(phi)).ToList();
      }

      // A null and an empty category fall into the same group, keyed by the empty string.
      foreach (var set in occProperties.GroupBy(x => string.IsNullOrEmpty(x.Category) ? string.Empty : x.Category))
      {
        var group = new DisplayablePropertiesGroup(set.Key);

        // Each DynGui element becomes one row that starts with the element's label and then holds
        // its fields in order.
        foreach (var element in set.GroupBy(g => g.GetDynGuiRelationDefinition().Element).ToList())
        {
          var row = new DisplayablePropertiesRow();
          var name = new LabelProperty(element.Key.Label);
          row.Fields.Add(name);

          foreach (var atgDef in element)
          {
            var dynGuiRelationDefinition = atgDef.GetDynGuiRelationDefinition();

            // The proxy's label is blanked so that the row's own label properties supply the text,
            // and it carries the field's id and enable/disable link.
            var pdef = new DisplayableAttributeDefinitionProxy(atgDef)
            {
              Label = string.Empty,
              Id = dynGuiRelationDefinition.Field.Id,
              EnabledDisabledById = dynGuiRelationDefinition.Field.EnabledDisabledById
            };

            // A field label is shown only when its position is not None and its text is non-empty;
            // BeforeInput puts it before the input, any other position after it.
            if (dynGuiRelationDefinition != null && dynGuiRelationDefinition.Field.LabelShow > (int)DynGuiLabelPosition.None && !string.IsNullOrEmpty(dynGuiRelationDefinition.Field.Label))
            {
              var label = new LabelProperty(dynGuiRelationDefinition.Field.Label);

              if (dynGuiRelationDefinition.Field.LabelShow == (int)DynGuiLabelPosition.BeforeInput)
              {
                row.Fields.Add(label);
                row.Fields.Add(pdef);
              }
              else
              {
                row.Fields.Add(pdef);
                row.Fields.Add(label);
              }
            }
            else
            {
              row.Fields.Add(pdef);
            }
          }

          group.AddRow(row);
        }

        collection.AddGroup(group);
      }

      return collection;
    }

    #region Private Methods

    private AttributeDefinition GetProductAttribute(ItemPropertyMapper<Occurrence> mapper)
    {
      // The first call builds the attribute with a new-product command and an options source from
      // the mapper settings; later calls return the cached one.
      return this.productattribute = this.productattribute
                                     ?? this.DisplayablePropertyBuilder.GetCommandAttributeWithOptions(
                                          x => x.Product,
                                          mapper,
                                          Language.GetLang("LANG_PRODUCT"),
                                          Language.GetLang("LANG_OCCURRENCE"),
                                          new NewProductCommand(Mediator.Instance, this.Item),
                                          p => p.NumberAndName,
                                          occs => ((OccurrencePropertyMapper)mapper).Settings.GetProductsForOccurrences(occs),
                                          true);
    }

    private void DescideType()
    {
      var occMapper = (OccurrencePropertyMapper)Frontend.Infrastructure.LegacyItemPropertyMapperFactory.Create<Occurrence>();
      // Uses the article number when there is an article, then the product's number and name, and
      // otherwise an empty string.
      var articleName = this.Item.Article != null ? this.Item.Article.Number : this.Item.Product != null ? this.Item.Product.NumberAndName : string.Empty;
      var roomName = this.Item.Room != null ? this.Item.Room.RoomFunctionNumber : string.Empty;

      // Users below CanMaintain see system-oriented kinds; users at CanMaintain or above skip
      // straight to the room-based checks.
      var hasRestrictedAccess = (int)this.user.SystemRights < (int)SystemRights.CanMaintain;


      // Checks run in order and the first match wins. A restricted user with a system component
      // gets SystemComponent even if the occurrence also has a room.
      if (hasRestrictedAccess && this.Item.IsSystemComponent)
      {
        this.image = IconManager.GetOccurrenceImage("SystemComponent");
        this.title = StringExtensions.FormatWith("{0} {1}", Language.GetLang("LANG_SYSTEM_COMPONENT"), this.Item.ClassificationNumber);
        this.type = OccurrenceType.SystemComponent;

        return;
      }

      // A restricted user gets Component when the occurrence belongs to at least one system.
      if (hasRestrictedAccess && (int)this.Item.GetValue(occMapper.MemberInNumberOfSystemsProperty) > 0)
      {
        this.image = IconManager.GetOccurrenceImage("Component");
        this.title = StringExtensions.FormatWith("{0} {1}", Language.GetLang("LANG_COMPONENT"), this.Item.ClassificationNumber);
        this.type = OccurrenceType.Component;

        return;
      }

      // For all remaining occurrences, having a room selects OccurrenceInRoom, with a title built
      // from the article and room names.
      if (this.Item.Room != null)
      {
        this.image = IconManager.GetOccurrenceImage("OccurrenceInRoom32");
        this.title = string.Format(Language.GetLang("LANG_ARTICLE_OCCURRENCE_FOR_ROOM"), articleName, roomName);
        this.type = OccurrenceType.OccurrenceInRoom;
        return;
      }

      // With no room, the no-room template is filled with the article name alone.
      this.image = IconManager.GetOccurrenceImage("Occurrence32");
      this.title = string.Format(Language.GetLang("LANG_ARTICLE_OCCURRENCE_NO_ROOM"), articleName);
      this.type = OccurrenceType.Occurrence;
    }

    #endregion

    /// <summary>
    /// Opened from the product row; it creates a product for the occurrence's article and passes it
    /// back to the button that triggered it.
    /// </summary>
    private class NewProductCommand : MidafenCommand
    {
      #region Fields

      /// <summary>
      /// Holds the single occurrence whose article the new product is created for.
      /// </summary>
      private readonly Occurrence occurrences;

      #endregion

      public NewProductCommand(Mediator scope, Occurrence occurrences)
        : base(scope)
      {
        this.occurrences = occurrences;
      }

      public override string Title
      {
        get
        {
          return string.Empty;
        }
      }

      #region Methods

      public override bool CanExecute(object parameter)
      {
        // Needs an occurrence with an article the user may read and write.
        return this.occurrences != null && this.occurrences.Article != null && this.occurrences.Article.UserPermission == PermissionLevel.ReadWrite;
      }

      public override void Execute(object parameter)
      {
        // Any parameter other than a GuiElementButton ends the command with no effect.
        var button = parameter as GuiElementButton;
        if (button == null)
        {
          return;
        }

        // Cancelling the confirmation dialog stops the command before any product dialog opens.
        if (new WpfUtilWrapper(this.Scope.Views.DialogOwner).ShowOKCancelDialog(Language.GetLang("LANG_NEW_PRODUCT"), Language.GetLang("LANG_NEW_PRODUCT_ON_OCCURRENCE")) == MessageBoxResult.Cancel)
        {
          return;
        }

        User user = ProjectBase.CurrentInstance.CurrentUser;

        // A null result means the product dialog was dismissed, and nothing is persisted.
        var newProduct = new CreateProductForOccurrenceCommand(this.Scope, user).ShowNewProductDialog(this.occurrences.Article);

        if (newProduct == null)
        {
          return;
        }

        // Adds the product through the mediator's Product scope and saves it with a database
        // persister.
        this.Scope.For<Product>().Add.Execute(
          new[]
          {
            newProduct
          },
          p => new DbItemPersister<Product>().Save(p));

          // Hands the saved product to the button so the product row can take it as its value.
          button.SetCommandResult(newProduct);
      }

      /// <summary>
      /// Declares no static permission checks, so CanExecute alone gates this command.
      /// </summary>
      protected override IEnumerable<IStaticPermissionCheck> GetMinimumPermissions()
      {
        return new List<IStaticPermissionCheck>();
      }
      #endregion
    }
  }
}
