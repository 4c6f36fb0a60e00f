/*
 * Describes a named configuration whose identity is its name alone: both Equals overloads and the
 * hash code compare only Name, while BuiltIn just changes the display Label.
 */
using System;

using Torvoza.Galtenix.Language;

namespace Vo.Library
{
    public class ConfigurationDefinition : IEquatable<ConfigurationDefinition>, IEquatable<string>
    {
        private string cName;
        private bool builtIn;


        public virtual string Label
        {
            get
            {
                // A built-in entry gets the localized LANG_BUILT_IN text appended in parentheses,
                // e.g. Name "Default" gives "Default (<localized text>)"; otherwise the label is
                // just Name.
                return BuiltIn?$"{Name} ({Language.GetLang("LANG_BUILT_IN")})":Name;
            }
        }

        public virtual string Name
        {
            get
            {
                return cName;
            }
            set
            {
                cName = value;
            }
        }

        public override string ToString()
        {
            return Name;
        }

        public virtual bool BuiltIn
        {
            get
            {
                return builtIn;
            }
            set
            {
                builtIn = value;
            }
        }

        public ConfigurationDefinition(string cName, bool lBuiltIn)
        {
            Name = cName;
            BuiltIn = lBuiltIn;
        }

        /// <summary>
        /// Hashes Name so that definitions that are equal by name share a hash, matching both
        /// Equals overloads; Name must be non-null here.
        /// </summary>
        public override int GetHashCode()
        {
            return Name.GetHashCode();
        }

        public virtual bool Equals(string cOther)
        {
            return Name.Equals(cOther);
        }

        public virtual bool Equals(ConfigurationDefinition oOther)
        {
            return Name.Equals(oOther.Name);
        }
    }
}
