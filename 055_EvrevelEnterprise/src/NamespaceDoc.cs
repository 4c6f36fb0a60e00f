namespace Evrevel.Enterprise
{
    /// <summary>
    /// The root <b>Evrevel.Enterprise</b> namespace contains basic objects with which to access the Enterprise .NET Framework in general.
    /// </summary>
    /// <remarks>
    /// <para>Please refer to the <see cref="EnterpriseInstance"/> object for comprehensive information about the usage of the Enterprise .NET Framework.</para>
    /// </remarks>
    internal class NamespaceDoc
    {
    }
}
