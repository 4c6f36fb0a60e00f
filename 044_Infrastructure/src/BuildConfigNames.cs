namespace Infrastructure
{
    /// <summary>
    /// Explicit values keep each build configuration's number stable if members are reordered.
    /// </summary>
    public enum BuildConfigNames
    {
        None = 0,
        Stable = 1,
        Alpha = 2,
        Beta = 3,
        Nightly = 4,
        Dev = 5,
        Test = 6,
        Debug = 7,
        // The office builds (ReportException lets only these refuse to continue after an error)
        // and a build with no configuration symbol (GaltenixInfo.BuildConfig's last branch).
        Office = 8,
        OfficeProductionTest = 9,
        Other = 10
    }
}
