/*
 * Wraps a Revit element as a model component, copying its integer id, unique id and label, and
 * keeping the element itself. It also works out a discipline from the type of the family
 * instance's MEP model. The discipline stays empty when the element is not a family instance or
 * its MEP model matches none of the checks.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Autodesk.Revit.DB;
using Autodesk.Revit.DB.Electrical;
using Autodesk.Revit.DB.Mechanical;
using Infrastructure.Syntax;
using Integration.Components.Concepts;
using Torvoza.Galtenix.Revit.Classes;

namespace AddIns.Revit.Import.Instances.ContextSystem
{
    public class ComponentInModel : IAmInModelComponent
    {
        public ComponentInModel(Element instance)
        {
            Id = instance.Id.IntegerValue;
            UniqueId = instance.UniqueId;
            Revit = instance;

            Description = new RevitInstance(instance).Label;

            // The Undefined predicate always returns false, so it is never picked; an MEP model
            // that matches no predicate ends up with no discipline rather than Undefined.
            var disciplineIndicators = new Dictionary<Discipline, Predicate<MEPModel>>
            {
                {Discipline.Electrical, mepModel => mepModel is ElectricalEquipment || mepModel is LightingDevice || mepModel is LightingFixture},
                {Discipline.Mechanical, mepModel => mepModel is MechanicalEquipment || mepModel is MechanicalFitting},
                {Discipline.Undefined, mepModel => false}
            };

            // Takes the first key whose predicate accepts the model, and DefaultIfEmpty gives
            // Nothing when none does. For example, a MechanicalFitting passes only the Mechanical
            // check and yields Mechanical.
            Func<MEPModel, Maybe<Discipline>> determineDisciplineByIndication = mepModel =>
                disciplineIndicators.Keys.Where(discipline => disciplineIndicators[discipline](mepModel))
                    .Select(discipline => Maybe.AThing(discipline)).DefaultIfEmpty(Maybe<Discipline>.Nothing).First();
            
            // The `as` cast yields null for elements that are not FamilyInstance, and `?.` carries
            // that null into AThingOrNull instead of throwing.
            Discipline = Maybe.AThingOrNull((instance as FamilyInstance)?.MEPModel).TakeMaybe(determineDisciplineByIndication);
        }

        public int Id { get; protected set; }
        public string UniqueId { get; protected set; }
        public string Description { get; protected set; }
        public Element Revit { get; protected set; }
        public IAmMaybe<Discipline> Discipline { get; protected set; }

        public override string ToString()
        {
            return $"C: {Description} ({Id})";
        }
    }
}
