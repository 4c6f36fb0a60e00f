/*
 * External attribute definition whose value access is delegated to caller-supplied functions.
 * GetValueFrom calls Getter and SetValueTo calls Setter; each throws InvalidOperationException
 * while its function is null.
 */
using System;
using Infrastructure.Syntax;
using Integration.Concepts;
using Integration.Concepts.Model;

namespace Torvoza.Galtenix.Addins.Classes
{
    public class CustomAttributeDefinition : AbstractCustomAttributeDefinition
    {
        public Func<object, ElementValue> Getter { private get; set; }
        public Func<object, ElementValue, bool> Setter { private get; set; }

        /// <summary>
        /// Passes true to the base and sets no Setter, so SetValueTo throws unless Setter is
        /// assigned later.
        /// </summary>
        public CustomAttributeDefinition(string stringId, string label, string groupLabel, string description, Func<object, ElementValue> getter) : base(stringId, label, groupLabel, true)
        {
            LabelDescription = description;
            Getter = getter;
        }

        /// <summary>
        /// Passes false to the base and leaves LabelDescription unset.
        /// </summary>
        public CustomAttributeDefinition(string stringId, string label, string groupLabel,
            Func<object, ElementValue> getter, Func<object, ElementValue, bool> setter) : base(stringId, label, groupLabel, false)
        {
            Setter = setter;
            Getter = getter;
        }

        /// <summary>
        /// The request type is ignored; the getter alone decides the value.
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
