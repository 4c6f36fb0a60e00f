/*
 * Enum of three-letter locale codes that GetLocalization returns and ICanResolveAddOnFolderName
 * takes. The members get implicit values from zero in declaration order, so inserting a member
 * renumbers every member after it.
 */
namespace Torvoza.Galtenix.AddOns.ArchiCAD.installer_parts.localization
{
    public enum Locale
    {
        AUS,
        AUT,
        BRA,
        CHE,
        CHI,
        CZE,
        DEN,
        FIN,
        FRA,
        GER,
        GRE,
        HUN,
        INT,
        ITA,
        JPN,
        KOR,
        NED,
        NOR,
        NZE,
        POL,
        POR,
        RUS,
        SPA,
        SWE,
        TAI,
        TUR,
        USA
    }
}
