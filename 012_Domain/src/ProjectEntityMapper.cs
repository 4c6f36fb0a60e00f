/*
 * Describes how project rows map to ProjectEntity for the ORM, and limits building to the one
 * project given. The mapper's constructor registers each value with its label, tooltip, group,
 * numeric shape and nullability. Two values are read-only SQL expressions built from the row
 * alias. The builder combines that mapper with an SQL executer and supplies a filter that keeps
 * only the row whose id matches the injected project.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Linq.Expressions;
using Infrastructure;
using Infrastructure.Data;
using Infrastructure.ORM;
using Infrastructure.ORM.Filter;
using Infrastructure.ORM.Attribute;

namespace Domain
{
  public class ProjectEntityMapper : DbItemMapper<ProjectEntity>
  {
    #region Constants

    public static readonly string IdPropertyId = "id";
    public static readonly string NamePropertyId = "name";
    public static readonly string PlannedGrossAreaPropertyId = "planned_gross_area";
    public static readonly string ProjectGrossNetFactorPropertyId = "project_gross_net_factor";
    public static readonly string RoomLevelGrossNetFactorPropertyId = "room_level_gross_net_factor";
    public static readonly string RoomLevelGrossNetFactorAsPercentPropertyId = "room_level_gross_net_factor_as_percent";
    public static readonly string ProjectDesignedGrossAreaPropertyId = "project_designed_gross_area";
    public static readonly string MaxRoomLevelDepthPropertyId = "max_room_level_depth";

    #endregion //Constants

    /// <summary>
    /// The mapper is named "project"; the SQL expressions below are built from the alias the base
    /// passes to each lambda.
    /// </summary>
    public ProjectEntityMapper()
        : base("project")
    {

      this.Value(IdPropertyId)
        .BindTo(x => x.Id)
        .WithLabelConstant("LANG_PROJECT_ID")
        .WithAttributeType(new AttributeType(AttributeStorageType.Text, AttributeDataType.Text))
        .AsReadOnly();

      this.Value(NamePropertyId)
        .BindTo(x => x.Name)
        .WithLabelConstant("LANG_NAME")
        .AsReadOnly();

      this.Value("constructor")
        .BindTo(x => x.Constructor)
        .WithLabelConstant("LANG_CONSTRUCTOR");

      // With no BindTo, this value, like the other area values and the project factor, is not tied
      // to an entity property, unlike id, name, constructor and the room level factor.
      this.Value(PlannedGrossAreaPropertyId)
          .WithLabelConstant("LANG_PLANNED_PROJECT_GROSS_AREA")
          .WithDescriptionConstant("LANG_TOOLTIP_PLANNED_PROJECT_GROSS_AREA")
          .WithGroupLabelConstant("LANG_PROJECT_AREAS")
          .WithAttributeType(AttributeDataType.Decimal)
          .SetNumberOfDigits(9)
          .SetDecimalPrecision(0)
          .NotNullable();

      this.Value(ProjectGrossNetFactorPropertyId)
          .WithLabelConstant("LANG_PROJECT_GROSS_NET_FACTOR")
          .WithDescriptionConstant("LANG_TOOLTIP_PROJECT_GROSS_NET_FACTOR")
          .WithGroupLabelConstant("LANG_PROJECT_AREAS")
          .WithAttributeType(AttributeDataType.Decimal)
          .SetNumberOfDigits(8)
          .SetDecimalPrecision(3)
          .NotNullable();

      this.Value(RoomLevelGrossNetFactorPropertyId)
          .BindTo(x => x.RoomLevelGrossNetFactor)
          .WithLabelConstant("LANG_DEFAULT_FUNCTION_GROSS_NET_FACTOR")
          .WithDescriptionConstant("LANG_TOOLTIP_DEFAULT_FUNCTION_GROSS_NET_FACTOR")
          .WithGroupLabelConstant("LANG_PLANNED_AREAS_ON_FUNCTIONS")
          .WithAttributeType(AttributeDataType.Decimal)
          .SetNumberOfDigits(8)
          .SetDecimalPrecision(3)
          .NotNullable();

      // Turns the stored factor into a percentage surcharge. For example, 1.15 gives (1.15 - 1) *
      // 100 = 15, and 0.9 gives -10. Factors of exactly 0 or 1 give 0, so an unset factor does not
      // show as -100.
      this.SelectAttribute(RoomLevelGrossNetFactorAsPercentPropertyId, alias => "CASE WHEN " + alias + ".room_level_gross_net_factor = 0 or " + alias + ".room_level_gross_net_factor = 1 THEN 0 ELSE (" + alias + ".room_level_gross_net_factor - 1) * 100 END")
          .WithLabelConstant("LANG_DEFAULT_FUNCTION_GROSS_NET_FACTOR_AS_PERCENT")
          .WithDescriptionConstant("LANG_TOOLTIP_DEFAULT_FUNCTION_GROSS_NET_FACTOR_AS_PERCENT")
          .WithGroupLabelConstant("LANG_PLANNED_AREAS_ON_FUNCTIONS")
          .WithAttributeType(AttributeDataType.Decimal)
          .SetNumberOfDigits(5)
          .SetDecimalPrecision(1)
          .AsReturning();

      this.Value(ProjectDesignedGrossAreaPropertyId)
          .WithLabelConstant("LANG_PROJECT_DESIGNED_GROSS_AREA")
          .WithDescriptionConstant("LANG_TOOLTIP_PROJECT_DESIGNED_GROSS_AREA")
          .WithGroupLabelConstant("LANG_DESIGNED_AREAS")
          .WithAttributeType(AttributeDataType.Decimal)
          .SetNumberOfDigits(9)
          .SetDecimalPrecision(0)
          .NotNullable();

      // Correlated subquery: for this project's room_function_structure rows, it takes the largest
      // room_level_depth, and coalesce counts null depths as 0. A project with no such rows yields
      // NULL, because max over no rows is NULL.
      this.SelectAttribute(MaxRoomLevelDepthPropertyId, alias => "(SELECT max(coalesce(room_level_depth(rfs.id), 0)) FROM room_function_structure rfs WHERE rfs.project_id = " + alias + ".id)")
          .WithAttributeType(AttributeDataType.Int)
          .AsReturning(); 
    }
  }
  
  public class ProjectEntityMapperBuilder : DbItemBuilder<ProjectEntity>
  {
    private readonly IProject project;

    public ProjectEntityMapperBuilder(IDbItemMapper<ProjectEntity> mapper, ISqlExecuter sqlExecuter, IProject project)
      : base(mapper, sqlExecuter)
    {
      // Kept so that GetBuilderFilter reads the project's Id each time a filter is requested.
      this.project = project;
    }
    protected override DbFilter GetBuilderFilter()
    {
      // The lambda parameter named project is the mapped entity, while this.project is the
      // injected IProject. The filter therefore matches the entity Id against the current
      // project's Id.
      return DbFilter.For<ProjectEntity>(w => w.Where(project => project.Id).IsEqualTo(this.project.Id));
    }
  }
}
