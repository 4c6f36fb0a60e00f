/*
 * Base for decorators that wrap an ISettingsColumn and forward its properties and validation, so
 * layers can be stacked around one SettingsColumn. IsA checks this layer's exact type, then asks
 * the wrapped column, so it finds any layer. As returns the layer of exactly the given type from
 * Decorations.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;

namespace Torvoza.Galtenix.Settings.Model
{
    public abstract class SettingsColumnDecorator : ISettingsColumn
    {
        private readonly ISettingsColumn column;

        protected SettingsColumnDecorator(ISettingsColumn settingsColunm)
        {
            this.column = settingsColunm;
        }

        public virtual string ColumnName
        {
            get { return this.column.ColumnName; }
        }

        public virtual string ColumnLabel
        {
            get { return this.column.ColumnLabel; }
        }

        public string HelpText
        {
            get { return this.column.HelpText; }
        }

        public virtual DbType DataType
        {
            get { return this.column.DataType; }
        }

        public IEnumerable<SettingsColumnDecorator> Decorations
        {
            // Lists the layers innermost first: Key(ReadOnly(col)) yields ReadOnly then Key. The
            // plain column is not included.
            get
            {
                if (this.column is SettingsColumnDecorator)
                {
                    return
                        ((SettingsColumnDecorator)this.column).Decorations.Concat(
                            new List<SettingsColumnDecorator>() { this });
                }

                return new List<SettingsColumnDecorator>() { this };
            }
        }

        public ISettingsColumn ValidateFor(Func<string, string> validationLogic)
        {
            // The validator is passed down the chain and stored on the inner SettingsColumn, but
            // this decorator is returned for chaining.
            column.ValidateFor(validationLogic);
            return this;
        }

        public virtual IEnumerable<string> Validate(string value)
        {
            return this.column.Validate(value);
        }

        public bool IsA<T>() where T : ISettingsColumn
        {
            // Types are compared exactly, so a subclass of T does not match.
            return typeof(T) == this.GetType() || this.column.IsA<T>();
        }

        public T As<T>() where T : SettingsColumnDecorator
        {
            // First throws when no layer is exactly T.
            return (T)this.Decorations.First(x => x.IsOfType<T>());
        }

        /// <summary>
        /// Whether this decorator itself (not the column it wraps) is exactly a T.
        /// </summary>
        private bool IsOfType<T>()
        {
            return typeof(T) == this.GetType();
        }
    }
}
