/*
 * Declares a delegate that maps an instance name to an optional Locale from the localization enum.
 */
using Infrastructure.Syntax;
using Torvoza.Galtenix.AddOns.ArchiCAD.installer_parts.localization;

namespace Torvoza.Galtenix.AddOns.ArchiCAD.installer_parts
{
    public delegate Maybe<Locale> GetLocalization(string acInstanceName);
}
