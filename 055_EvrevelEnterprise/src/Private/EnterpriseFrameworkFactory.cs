/*
 * Creates an EnterpriseInstance around a new native framework by calling, in this order, library
 * initialization, framework creation, pre-initialization with the config file, enterprise
 * initialization and feature enabling; the empty-model variant runs that whole sequence and then
 * sets up an empty model.
 */
namespace Evrevel.Enterprise.Private
{
    internal static class EnterpriseFrameworkFactory
    {
        public static EnterpriseInstance CreateEnterpriseInstance(string configFile)
        {
            Native.Initialize();
            EnterpriseInstance enterpriseInstance = new EnterpriseInstance(Native.CreateFramework());
            // The application path is passed with a trailing backslash appended.
            Native.Framework_PreInitialize(enterpriseInstance.VerifiedPtr, configFile, true, Native.ApplicationPath + "\\");

            Native.Enterprise_Initialise(enterpriseInstance.VerifiedPtr);
            Native.Enterprise_EnableFeatures(enterpriseInstance.VerifiedPtr, new int[]{
                10
            }, 1);
            return enterpriseInstance;
        }

        public static EnterpriseInstance CreateEnterpriseInstanceWithEmptyModel(string configFile)
        {
            EnterpriseInstance enterpriseInstance = EnterpriseFrameworkFactory.CreateEnterpriseInstance(configFile);
            Native.Enterprise_InitializeEmptyModel(enterpriseInstance.VerifiedPtr);
            
            return enterpriseInstance;
        }
    }
}
