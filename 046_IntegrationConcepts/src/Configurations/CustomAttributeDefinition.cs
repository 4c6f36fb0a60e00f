/*
 * Attribute definition whose value access is supplied as delegates: GetValueFrom calls Getter and
 * SetValueTo calls Setter, and each throws InvalidOperationException when its delegate is null.
 */
using System;
using Integration.Concepts.Model;
using Infrastructure;
using Infrastructure.ORM;
using Infrastructure.ORM.Attribute;
using Infrastructure.Syntax;

namespace Integration.Concepts.Configurations
{
    public class CustomAttributeDefinition : AbstractCustomAttributeDefinition
    {
        /// <summary>
        /// Getter-only form: passes true to the base and leaves Setter null, so SetValueTo throws
        /// unless Setter is assigned later through its public setter.
        /// </summary>
        public CustomAttributeDefinition(string stringId, string label, string groupLabel, string description, Func<object, ElementValue> getter)
            : base(stringId, label, groupLabel, true)
        {
            LabelDescription = description;
            Getter = getter;
        }

        /// <summary>
        /// Read-write form: passes false to the base and sets no description.
        /// </summary>
        public CustomAttributeDefinition(string stringId, string label, string groupLabel, Func<object, ElementValue> getter, Func<object, ElementValue, bool> setter)
            : base(stringId, label, groupLabel, false)
        {
            Setter = setter;
            Getter = getter;
        }

        public Func<object, ElementValue> Getter { get; set; }

        public Func<object, ElementValue, bool> Setter { get; set; }

        /// <summary>
        /// The requested value type is ignored; Getter alone decides the returned value.
        /// </summary>
        public override ElementValue GetValueFrom(object fromObject, Maybe<IGetElementValueRequestType> getValueAsRequestType)
        {
            if (Getter == null)
            {
                throw new InvalidOperationException();
            }
            return Getter(fromObject);
        }

        public override bool SetValueTo(object toObject, ElementValue value)
        {
            if (Setter == null)
            {
                throw new InvalidOperationException();
            }
            return Setter(toObject, value);
        }
    }
}
