/*
 * Builds the report property list for Midafen systems and components. It takes every db-mapper
 * column under the short Midafen group, skipping columns switched off by preferences. It then adds
 * the room and project relations and finally the dynamic fields taken from the window cache.
 */
using System.Collections.Generic;
using System.Linq;
using Domain;
using Domain.DynGui;
using Infrastructure.Extensions;
using Infrastructure.ORM;
using Infrastructure.ORM.Property;
using Infrastructure.ORM.Property.Mapper;
using Infrastructure.Preferences;
using Languages;


namespace Desktop.Reports.CustomSources
{
  namespace Midafen
    {
    internal class MidafenSystemOrComponentPropertyMapper : ItemPropertyMapper<MidafenSystemOrComponent>
        {
        public MidafenSystemOrComponentPropertyMapper(IItemPropertyMapperFactory mapperFactory,
        IDbPreferenceService preferences, IWindowCacheProvider cacheProvider)
        : base(mapperFactory)
        {
        // Each preference that is true contributes its column name; a false one contributes null,
        // which IgnoreNulls removes. With both false the array is empty and no column is skipped.
        var propsToIgnore = (new List<string>() {
        preferences.GetPreference<bool>("midafen-disable-responsibility", false) ? "responsibility" : null,
        preferences.GetPreference<bool>("midafen-disable-typeunique", false) ? "typeUnique" : null,
        }).IgnoreNulls().ToArray();

        this.AddAllPropertiesFromDbMapper(Language.Get("LANG_MIDAFEN_SHORT"), propsToIgnore);
        // Room columns are added without the group prefix in their names.
        this.AddRelatedMapper(x => x.Room, Language.Get("LANG_ROOM")).WithNeverIncludeGroupPrefix(true);
        this.AddRelatedMapper(x => x.ProjectEntity, Language.Get("LANG_PROJECT")).WithVisibility(
        PropertyMapperInfoVisibility.RemoveWithoutRemovingColumn);

        var guiCache = cacheProvider.MidafenWindowCache;

        // The cache's children are sorted before the dynamic attributes are built from it.
        guiCache.SortChildren();

        // Each dynamic field is labelled with the short Midafen name and its flag name, and joined on
        // the id column.
        var dynGuiProperties = guiCache.BuildDynamicDataAttributes<MidafenSystemOrComponent, MidafenSystemOrComponentData>(
        (flag, group) => $"{Language.Get("LANG_MIDAFEN_SHORT")}: {flag.Name}", "id");
        // Each dynamic property goes into the group named by its own AttributeGroupFormat.
        foreach (var property in dynGuiProperties)
        {
        this.AddPropertyToGroup(property, property.AttributeGroupFormat);
        }
        }
        }
    }
}
