/*
 * Reads the "language" value under the instance subkey and turns it into a Locale. It returns
 * Nothing when the subkey is missing, the value is absent, not a string or blank, or it does not
 * parse as a Locale.
 */
namespace Torvoza.Galtenix.AddOns.ArchiCAD.installer_parts.registry
{
  using Localization = Torvoza.Galtenix.AddOns.ArchiCAD.installer_parts.localization;
  using Infrastructure.Syntax;
  using Microsoft.Win32;
  using System;

  internal class GetLocaleFromRegistryImpl
  {
    private const string REG_VALUE_LANGUAGE = "language";
    private readonly RegistryKey productKey;
    public GetLocaleFromRegistryImpl(RegistryKey productKey)
    {
      this.productKey = productKey;
    }
    public Maybe<Localization.Locale> GetLocale(string acInstanceName)
    {
      var productInstance = productKey.OpenSubKey(acInstanceName);
      if (productInstance == null)
      {
        return Maybe<Localization.Locale>.Nothing;
      }

      // The as cast turns a non-string registry value into null, so the blank check below also
      // rejects it.
      var regValue = productInstance.GetValue(REG_VALUE_LANGUAGE) as string;
      if (string.IsNullOrWhiteSpace(regValue))
      {
        return Maybe<Localization.Locale>.Nothing;
      }

      Torvoza.Galtenix.AddOns.ArchiCAD.installer_parts.localization.Locale locale;

      // Parsing ignores case, and Enum.TryParse also accepts a numeric string, so "7" yields
      // (Locale)7 whether or not a member has that value.
      var parsable = Enum.TryParse(regValue, true, out locale);
      return parsable ? Maybe.AThing(locale) : Maybe<Localization.Locale>.Nothing;
    }
  }
}
