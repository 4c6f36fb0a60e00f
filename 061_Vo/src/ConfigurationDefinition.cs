/*
 * Holds a configuration's name and whether it is built in, and builds a display label from them.
 * Equality and hash codes use the name alone. Two instances with the same name but different
 * BuiltIn flags therefore compare equal, and an instance also equals its plain name string.
 */
#pragma warning disable 1591
using System;
using Vulcan;
using Vulcan.Internal;
using VulcanRTFuncs;

[System.Runtime.InteropServices.StructLayout(System.Runtime.InteropServices.LayoutKind.Auto, CharSet = System.Runtime.InteropServices.CharSet.Auto)]
public class ConfigurationDefinition : IEquatable<ConfigurationDefinition>, IEquatable<String>
{
    private String _name;
    private bool _builtIn;

    public virtual bool BuiltIn
    {
        get
        {
            return this._builtIn;
        }
        set
        {
            this._builtIn = value;
        }
    }

    public virtual String Name
    {
        get
        {
            return this._name;
        }
        set
        {
            this._name = value;
        }
    }

    public override String ToString()
    {
        return this.Name;
    }

    /// <summary>
    /// When BuiltIn is set, the localized LANG_BUILT_IN text is added in parentheses after the
    /// name, giving "Name (localized text)". Otherwise the label is just the name.
    /// </summary>
    public virtual String Label
    {
        get
        {
            String s;
            if (this.BuiltIn)
            {
                s = String.Format("{0} ({1})", this.Name, Torvoza.Galtenix.Language.Language.GetLang("LANG_BUILT_IN"));
            }
            else
            {
                s = this.Name;
            }

            return s;
        }
    }

    public ConfigurationDefinition(String cName, bool lBuiltIn)
    {
        this.Name = cName;
        this.BuiltIn = lBuiltIn;
    }

    /// <summary>
    /// Hashing on Name keeps the hash code in line with both Equals overloads, which compare names
    /// with the case-sensitive String.Equals.
    /// </summary>
    public override int GetHashCode()
    {
        return this.Name.GetHashCode();
    }

    public virtual bool Equals(String cOther)
    {
        return this.Name.Equals(cOther);
    }

    public virtual bool Equals(ConfigurationDefinition oOther)
    {
        return this.Name.Equals(oOther.Name);
    }
}
#pragma warning restore 1591
