/*
 * Decides which Revit categories count as article categories and lists the attributes that can be
 * synced for their types. The category choice is held as a comma-separated name list in a static
 * field shared by every instance. That field is filled lazily from the registry or, failing that,
 * from the project preference, and SetCurrentCategories replaces and persists it.
 * GetDefaultCategories turns the list into document categories and falls back to five built-in
 * ones when nothing matches. An instance takes its categories at construction, and
 * GetAllExternalAttributeDefinitions builds its list from them once.
 */
using Integration.Concepts;
using Torvoza.Galtenix.Classes;
using Infrastructure.Extensions;
using Torvoza.Galtenix.Revit.RevitServices;
using Autodesk.Revit.Exceptions;
using Autodesk.Revit.DB;
using Autodesk.Revit.UI;
using System;
using System.Collections.Generic;
using System.Linq;
using Desktop.Common.Registry;
using Languages;
using Infrastructure.Syntax;
using Torvoza.Galtenix.Revit.Extensions;

namespace Torvoza.Galtenix.Revit.Classes.AttributeDefinitionSyncing.Article
{
    using IExternalAttributeDefinition = Integration.Concepts.IExternalAttributeDefinition;
    partial class RevitExternalArticleAttributeManager : IRevitExternalArticleAttributeManager, IExternalAttributeManager
    {
        /// <summary>
        /// Holds the comma-separated category names; null or empty means not loaded yet. Because it
        /// is static, it is shared across documents and managers until
        /// ResetCurrentFamilySymbolCategories clears it.
        /// </summary>
        private static string currentFamilySymbolCategories = null;

        public static IList<Category> GetDefaultCategories(IRevitCommandData data)
        {
            return GetDefaultCategories( data.Document );
        }

        public static IList<Category> GetDefaultCategories(Document doc)
        {
            var categories = new List<Category>();
            var docCategories = doc.Settings.Categories;
            // The lookup runs only while the cache is null or empty, and a registry value takes
            // precedence over the project preference. If both sources are empty, the cache stays
            // empty and the lookup repeats on the next call.
            if (string.IsNullOrEmpty( currentFamilySymbolCategories ))
            {
                // read registry
                var regValue = Desktop.Common.Registry.Registry.ReadString( Desktop.Common.Registry.Registry.Key.ArticleCategories );
                if (string.IsNullOrEmpty( regValue ))
                {
                    // let's take the project global settings then
                    currentFamilySymbolCategories = ProjectBase.CurrentInstance.GetPreferenceValue( "revitplugin-family-categories" );
                }
                else
                {
                    currentFamilySymbolCategories = regValue;
                }
            }
            
            if (!string.IsNullOrEmpty( currentFamilySymbolCategories ))
            {
                // Each piece is looked up by name as it stands, without trimming. For example,
                // "Furniture,Wall Sweeps,Pipes" adds Furniture by name and adds Wall Sweeps
                // through the cornice category when its name lookup fails. Pipes is skipped if the
                // document has no category by that name.
                var names = currentFamilySymbolCategories.Split( ',' );
                if (names.Any())
                {
                    foreach (var name in names)
                    {
                        if (docCategories.Contains( name ))
                        {
                            categories.Add( docCategories.get_Item( name ) );
                        }
                        else if (name == "Wall Sweeps")
                        {
                            // "Wall Sweeps" reaches this branch only when no document category has
                            // that exact name. The cornice category is then added only if
                            // get_ItemSafe has a value.
                            var result = docCategories.get_ItemSafe( BuiltInCategory.OST_Cornices );
                            if(result.HasValue)
                            {
                                categories.Add( result.Value );
                            }
                        }
                    }

                    // If no name matched, control falls through to the built-in defaults, while
                    // the cached string stays as it is.
                    categories = categories.IgnoreNulls().ToList();
                    if (categories.Any())
                        return categories;
                }
            }

            return GetSystemDefaultCategories( doc );
        }

        /// <summary>
        /// Looks up furniture systems, casework, furniture, speciality equipment and plumbing
        /// fixtures, in that order. IgnoreNulls is applied to the five lookups before the list is
        /// returned.
        /// </summary>
        public static IList<Category> GetSystemDefaultCategories(Document doc)
        {
            var categories = new List<Category>();
            var docCategories = doc.Settings.Categories;
            categories.Add( docCategories.get_Item( BuiltInCategory.OST_FurnitureSystems ) );
            categories.Add( docCategories.get_Item( BuiltInCategory.OST_Casework ) );
            categories.Add( docCategories.get_Item( BuiltInCategory.OST_Furniture ) );
            categories.Add( docCategories.get_Item( BuiltInCategory.OST_SpecialityEquipment ) );
            categories.Add( docCategories.get_Item( BuiltInCategory.OST_PlumbingFixtures ) );
            return categories.IgnoreNulls().ToList();
        }

        /// <summary>
        /// Clears the cache so the next GetDefaultCategories call reads the registry and the
        /// project preference again.
        /// </summary>
        public static void ResetCurrentFamilySymbolCategories()
        {
            currentFamilySymbolCategories = null;
        }

        /// <summary>
        /// Updates the cache at once and persists the list in one of two places. With saveToDb, the
        /// project database preference gets the list and the registry entry is emptied, so the next
        /// lazy load falls through to the project value. Without it, only the registry holds the
        /// list, and it then wins on the next load. For example, Furniture and Casework are stored
        /// as "Furniture,Casework".
        /// </summary>
        public static void SetCurrentCategories(IEnumerable<CategoryRead> categories, bool saveToDb )
        {
            var newValue = string.Join(",", categories.Select( c => c.Name ).ToArray() );
            currentFamilySymbolCategories = newValue;

            if (saveToDb)
            {
                ProjectBase.CurrentInstance.AppData.SetDatabasePreferenceValue("revitplugin-family-categories", newValue);

                Desktop.Common.Registry.Registry.WriteString(Desktop.Common.Registry.Registry.Key.ArticleCategories, string.Empty);
            }
            else
            {
                Desktop.Common.Registry.Registry.WriteString(Desktop.Common.Registry.Registry.Key.ArticleCategories, newValue);
            }
        }

        /// <summary>
        /// Offers every model category that allows bound parameters and is not a tag category,
        /// sorted by name. Wall sweeps and model groups are then appended at the end, outside the
        /// alphabetical order, whenever get_ItemSafe finds them in the document.
        /// </summary>
        public static  IList<Category> GetAllCategories(IRevitCommandData data)
        {
            var docCategories = data.Document.Settings.Categories;
            var categories = docCategories
                .Cast<Category>()
                .Where( c => c.CategoryType == CategoryType.Model && c.AllowsBoundParameters && !c.IsTagCategory )
                .OrderBy( c => c.Name ).ToList();

            var categoryOST_WallSweeps = docCategories.get_ItemSafe( BuiltInCategory.OST_Cornices );
            if (categoryOST_WallSweeps.HasValue)
            {
                categories.Add( categoryOST_WallSweeps.Value );
            }

            var categoryOST_ModelGroups = docCategories.get_ItemSafe( BuiltInCategory.OST_IOSModelGroups );
            if (categoryOST_ModelGroups.HasValue)
            {
                categories.Add( categoryOST_ModelGroups.Value );
            }

            return categories.IgnoreNulls().ToList();
        }

        /// <summary>
        /// Set at construction and publicly settable. GetDefinitions reads it, but once the
        /// attribute list is cached, a later change no longer affects that list.
        /// </summary>
        public IList<Category> Categories { get; set; }

        /// <summary>
        /// Uses the shared default categories, so constructing a manager this way may read the
        /// registry or the project preference.
        /// </summary>
        public RevitExternalArticleAttributeManager(IRevitCommandData data) : this(data, GetDefaultCategories( data )) { }

        public RevitExternalArticleAttributeManager(IRevitCommandData data, IList<Category> categories)
        {
            this.data = data;
            this.Categories = categories;
        }

        private IRevitCommandData data;

        /// <summary>
        /// Cache for GetAllExternalAttributeDefinitions. It is null until the first call and
        /// returned as is afterwards.
        /// </summary>
        private IList<IExternalAttributeDefinition> allAttributeDefinitions;


        /// <summary>
        /// Read once per manager: the type-name definitions first, then built-in parameters, then
        /// the shared and project parameters bound to the article categories.
        /// </summary>
        public IEnumerable<IExternalAttributeDefinition> GetAllExternalAttributeDefinitions()
        {
            if (allAttributeDefinitions != null)
                return allAttributeDefinitions;

            var result = new List<IExternalAttributeDefinition>
            {
                new FamilySymbolNameAttributeDefinition(data.Document),
                new FamilySymbolFamilyNameAttributeDefinition(data.Document),
                new FamilySymbolCategoryNameAttributeDefinition(data.Document),
                new FamilySymbolAndTypeNameAttributeDefinition(data.Document),
                new FamilySymbolAndTypeNameAttributeDefinition2(data.Document),
                new RevitExternalAttributeDefinition(BuiltInParameter.OMNICLASS_CODE, BuiltInParameterGroup.PG_IDENTITY_DATA, true),
                new RevitExternalAttributeDefinition(BuiltInParameter.OMNICLASS_DESCRIPTION, BuiltInParameterGroup.PG_IDENTITY_DATA, true),
                new RevitExternalAttributeDefinition(BuiltInParameter.ALL_MODEL_COST, BuiltInParameterGroup.PG_IDENTITY_DATA, false),
                new RevitExternalAttributeDefinition(BuiltInParameter.UNIFORMAT_DESCRIPTION, BuiltInParameterGroup.PG_IDENTITY_DATA, true),
                new RevitExternalAttributeDefinition(BuiltInParameter.UNIFORMAT_CODE, BuiltInParameterGroup.PG_IDENTITY_DATA, true),
                new RevitExternalAttributeDefinition(BuiltInParameter.ALL_MODEL_TYPE_COMMENTS, BuiltInParameterGroup.PG_IDENTITY_DATA, false),
                new RevitExternalAttributeDefinition(BuiltInParameter.ALL_MODEL_URL, BuiltInParameterGroup.PG_IDENTITY_DATA, false),
                new RevitExternalAttributeDefinition(BuiltInParameter.ALL_MODEL_DESCRIPTION, BuiltInParameterGroup.PG_IDENTITY_DATA, false),
                new RevitExternalAttributeDefinition(BuiltInParameter.ALL_MODEL_TYPE_MARK, BuiltInParameterGroup.PG_IDENTITY_DATA, false),
                new RevitExternalAttributeDefinition(BuiltInParameter.ALL_MODEL_MODEL, BuiltInParameterGroup.PG_IDENTITY_DATA, false),
                new RevitExternalAttributeDefinition(BuiltInParameter.ALL_MODEL_MARK, BuiltInParameterGroup.PG_IDENTITY_DATA, false),
                new RevitExternalAttributeDefinition(BuiltInParameter.KEYNOTE_PARAM, BuiltInParameterGroup.PG_IDENTITY_DATA, false),
                new RevitExternalAttributeDefinition(BuiltInParameter.DOOR_FIRE_RATING, BuiltInParameterGroup.PG_IDENTITY_DATA, false),
                new RevitExternalAttributeDefinition(BuiltInParameter.FAMILY_HEIGHT_PARAM, BuiltInParameterGroup.PG_CONSTRAINTS, true),
                new RevitExternalAttributeDefinition(BuiltInParameter.FAMILY_WIDTH_PARAM, BuiltInParameterGroup.PG_CONSTRAINTS, true),
                new RevitExternalAttributeDefinition(BuiltInParameter.FAMILY_THICKNESS_PARAM, BuiltInParameterGroup.PG_CONSTRAINTS, true),
                new RevitExternalAttributeDefinition(BuiltInParameter.ALL_MODEL_MANUFACTURER, BuiltInParameterGroup.PG_IDENTITY_DATA, false)
            };
            // Each definition from GetDefinitions is wrapped in its own
            // RevitExternalAttributeDefinition and appended after the fixed entries.
            result.AddRange(GetDefinitions().Select(definition => new RevitExternalAttributeDefinition(definition)));

            // The list is stored before it is returned, so later calls skip the document queries.
            return allAttributeDefinitions = result;
        }

        public void HandleNotFoundExternalAttribute( IAttributeConfigurationElement element )
        {
        }

        public bool SupportsAttributeCreation
        {
            get { return true; }
        }

        /// <summary>
        /// Collects type parameter definitions for all article categories. Only when Materials is
        /// one of them does it also add the instance parameter definitions of the material
        /// category.
        /// </summary>
        private IEnumerable<Definition> GetDefinitions()
        {
            var definitions = RevitUtils.GetTypeParameterDefinitions( this.Categories, data.Document);

            var definitionList = new List<Definition>( definitions );

            var categoryOST_Materials = data.Document.Settings.Categories.get_Item( BuiltInCategory.OST_Materials );
            // Materials is matched by category Id, so a Category object obtained from a different
            // lookup still counts.
            var categoryMaterialIsInUse = Categories.Any( c => c.Id == categoryOST_Materials.Id );

            if (categoryMaterialIsInUse)
                definitionList.AddRange( RevitUtils.GetInstanceParameterDefinitions( categoryOST_Materials, data.Document ) );

            return definitionList;
        }
    }
}
