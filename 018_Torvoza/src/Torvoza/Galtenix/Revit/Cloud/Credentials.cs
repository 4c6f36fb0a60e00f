/*
 * Groups two compile-time string constants, a consumer key and a secret key.
 */
namespace Torvoza.Galtenix.Revit.Cloud
{
    static class Credentials
    {
        public const string ConsumerKey = "<consumer-key>";
        public const string SecretKey = "<secret-key>";
    }
}
