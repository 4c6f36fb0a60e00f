/*
 * Computes the total quantity of a material across all model instances that use it. GetValueFrom
 * collects every category with material quantities and keeps the non-type elements in those
 * categories whose material ids include the material. It then sums a per-element quantity supplied
 * by a subclass. UsePaint decides whether painted materials count when matching elements.
 * MaterialVolumeAttributeDefinition supplies volume converted to the requested unit.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Autodesk.Revit.DB;
using Infrastructure.Syntax;
using Infrastructure.Units;
using Integration.Concepts;
using Integration.Concepts.Model;
using Torvoza.Galtenix.Addins.Classes;

namespace Torvoza.Galtenix.Revit.Classes.AttributeDefinitionSyncing.Material
{
    public abstract class MaterialQuantityAttributeDefinition : AbstractCustomAttributeDefinition
    {
        #region Properties

        /// <summary>
        /// Passed to GetMaterialIds, so it decides whether painted-on materials count as use of the
        /// material.
        /// </summary>
        public abstract bool UsePaint { get; }

        #endregion

        #region Protected members

        /// <summary>
        /// Returns one element's quantity of the material, already converted to the requested unit.
        /// </summary>
        protected abstract double GetMaterialQuantity(Element element, Autodesk.Revit.DB.Material material, UnitTypes unitTypeToGetValueAs);

        /// <summary>
        /// Every material quantity attribute is grouped under the Materials parameter group label.
        /// </summary>
        protected MaterialQuantityAttributeDefinition(string stringId, string label)
            : base(stringId, label, LabelUtils.GetLabelFor(BuiltInParameterGroup.PG_MATERIALS), true)
        {
        }

        #endregion

        #region Overridden members

        public override ElementValue GetValueFrom(object fromObject, Maybe<IGetElementValueRequestType> getValueAsRequestType)
        {
            var material = fromObject as Autodesk.Revit.DB.Material;
            // Non-material inputs yield zero with no unit rather than an error.
            if (material == null)
                return new ElementValue(0d, UnitTypes.NoUnit);
            var categories = new List<Category>();
            foreach (Category category in material.Document.Settings.Categories)
            {
                if (category.HasMaterialQuantities)
                {
                    categories.Add(category);
                }
            }

            // The unit comes from the request when one is given, otherwise NoUnit. The same unit
            // is used for each element and for the result.
            var unitType = getValueAsRequestType.Take(t => t.RequestUnitType).Else(() => UnitTypes.NoUnit);

            // Matches an element if it is in any of the collected categories.
            LogicalOrFilter orFilter = new LogicalOrFilter(categories.Select(c => new ElementCategoryFilter(c.Id)).Cast<ElementFilter>().ToList());

            FilteredElementCollector col = new FilteredElementCollector(material.Document)
                .WhereElementIsNotElementType()
                .WhereElementIsNotElementType()
                .WherePasses(orFilter);

            // Each candidate element is asked for its material ids, so the cost grows with the
            // number of instances in the model.
            IEnumerable<Element> elemsWithMaterialInvolved = col.Where(elem => elem.GetMaterialIds(UsePaint).Contains(material.Id));
            // With two walls holding 1.5 and 2.0 of the material in the requested unit, the value
            // is 3.5 in that unit.
            return new ElementValue(elemsWithMaterialInvolved.Sum(element => GetMaterialQuantity(element, material, unitType)), unitType);
        }

        #endregion


    }

    public class MaterialVolumeAttributeDefinition : MaterialQuantityAttributeDefinition
    {
        #region Properties

        public override bool UsePaint
        {
            get { return false; }
        }

        #endregion

        #region Private members

        /// <summary>
        /// Converts Revit's volume values into the unit requested by the caller.
        /// </summary>
        private readonly global::Galtenix.UnitConversion.IRevitUnitConverter revitUnitConverter;

        #endregion

        #region Constructor

        public MaterialVolumeAttributeDefinition(global::Galtenix.UnitConversion.IRevitUnitConverter revitUnitConverter)
            : base("material_volume", global::Torvoza.Galtenix.Language.Language.GetLang("LANG_VOLUME"))
        {
            this.revitUnitConverter = revitUnitConverter;
            LabelDescription = global::Torvoza.Galtenix.Language.Language.GetLang("LANG_VOLUME_SUM_OF_THE_MATERIAL_FOR_ALL_ELEMENTS_IN_THE_CURRENT_MODEL");
        }

        #endregion

        #region Protected members

        protected override double GetMaterialQuantity(Element element, Autodesk.Revit.DB.Material material, UnitTypes unitTypeToGetValueAs)
        {
            // Revit reports the element's volume of this material, which is converted to the
            // requested unit and unwrapped to a double.
            return (double)revitUnitConverter.ConvertValue(element.GetMaterialVolume(material.Id), unitTypeToGetValueAs).Value;
        }

        #endregion
    }
}
