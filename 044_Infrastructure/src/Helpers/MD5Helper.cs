using System.Security.Cryptography;

namespace Infrastructure.Helpers
{
    /// <summary>
    /// Creates the MD5 hash algorithm, for classes where the name MD5 means something else.
    /// </summary>
    public static class MD5Helper
    {
        public static MD5 Create() => MD5.Create();
    }
}
