namespace Desktop.Common.Uri
{
    /// <summary>
    /// Parts of a galtenix link; IsValid is false when parsing gave up.
    /// </summary>
    public class ActivationUri
    {
        public string Host { get; set; }

        public string Db { get; set; }

        public string Path { get; set; }

        public bool IsValid { get; set; }

        public string Project { get; set; }
    }
}
