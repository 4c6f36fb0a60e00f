/*
 * Wraps an int count that cannot be negative.
 */
using System;
using Infrastructure.Framework.Concepts;

namespace Domain.Validations
{
    public class Quantity : ConceptAs<int>
    {
        public Quantity(int value)
        {
            // Zero passes; only values below zero throw ArgumentException.
            if (value < 0)
            {
                throw new ArgumentException("The value needs to be positive");
            }

            Value = value;
        }
    }
}
