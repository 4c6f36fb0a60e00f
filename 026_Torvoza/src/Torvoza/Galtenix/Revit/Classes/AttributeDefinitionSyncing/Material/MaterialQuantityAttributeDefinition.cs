/*
 * Base for attributes that total how much of one material the whole model uses. GetValueFrom finds
 * every non-type element in a category that has material quantities and keeps those whose material
 * ids include the material. It then sums a per-element quantity from the subclass's
 * GetMaterialQuantity, in the unit type the request asks for. UsePaint, also set by the subclass,
 * decides which material ids are compared.
 */
using System.Collections.Generic;
using System.Linq;
using Autodesk.Revit.DB;
using Integration.Concepts.Configurations;
using Integration.Concepts.Model;
using Infrastructure.Syntax;
using Torvoza.Galtenix.Revit.RevitServices;

namespace Torvoza.Galtenix.Revit.Classes.AttributeDefinitionSyncing.Material
{
    public abstract class MaterialQuantityAttributeDefinition : AbstractCustomAttributeDefinition
    {
        /// <summary>
        /// The subclass chooses this value, and it is passed to GetMaterialIds when deciding which
        /// elements use the material.
        /// </summary>
        public abstract bool UsePaint { get; }

        protected MaterialQuantityAttributeDefinition( string stringId, string label)
            : base(stringId, label, LabelUtils.GetLabelFor( BuiltInParameterGroup.PG_MATERIALS ), true)
        {
        }

        public override Integration.Concepts.ElementValue GetValueFrom(object fromObject, Maybe<IGetElementValueRequestType> getValueAsRequestType)
        {
            // Inputs that are not materials, including null, give 0.0 without a unit type.
            if (!(fromObject is Autodesk.Revit.DB.Material material))
                return new Integration.Concepts.ElementValue(0.0);

            var categoryIdsWithMaterialQuantityAsList = new List<Category>();
            // The category set is rebuilt from the document on every call, as is the element scan
            // below, so each read walks the whole model.
            foreach (Category c in material.Document.Settings.Categories)
            {
                if (c.HasMaterialQuantities)
                    categoryIdsWithMaterialQuantityAsList.Add(c);
            }

            // Without a requested unit type, the quantities are converted and summed as a plain
            // number.
            var unitType = getValueAsRequestType
                .Take(t => t.RequestUnitType)
                .Else(() => Infrastructure.Units.UnitTypes.Number);

            var categoryIdsWithMaterialQuantity = new LogicalOrFilter(categoryIdsWithMaterialQuantityAsList.Select(c => new ElementCategoryFilter(c.Id)).Cast<ElementFilter>().ToList());

            var collector = new FilteredElementCollector(material.Document).WhereElementIsNotElementType().WhereElementIsNotElementType().WherePasses(categoryIdsWithMaterialQuantity);
            // With UsePaint false, GetMaterialIds returns the element's non-paint materials, so an
            // element that carries the material only as paint does not match.
            var elementsWithMaterial =
                collector.Where(elem => elem.GetMaterialIds(this.UsePaint).Contains(material.Id));

            // For example, two walls that give 1.5 and 2.0 after conversion sum to 3.5. With no
            // matching element, the sum is 0.
            return new Integration.Concepts.ElementValue(
                elementsWithMaterial.Sum(element => this.GetMaterialQuantity(element, material, unitType)),
                unitType
            );
        }

        public override bool SetValueTo(object toObject, Integration.Concepts.ElementValue value)
        {
            throw new System.NotImplementedException();
        }

        /// <summary>
        /// Returns one element's quantity of the material, already in the requested unit type; the
        /// base class adds these values up.
        /// </summary>
        protected abstract double GetMaterialQuantity( Element element, Autodesk.Revit.DB.Material material, Infrastructure.Units.UnitTypes unitTypeToGetValueAs );
    }
}
