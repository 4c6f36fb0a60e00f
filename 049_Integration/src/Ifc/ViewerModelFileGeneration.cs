/*
 * Holds the state of viewer-model file generation in the static Current property. Each Create call
 * builds a new instance, replaces Current with it and returns it. The constructor is protected, so
 * code outside the class hierarchy obtains instances only through Create. Current has a public
 * setter and can also be set directly.
 */
namespace Integration.Ifc
{
    public class ViewerModelFileGeneration
    {
        protected ViewerModelFileGeneration(ViewerModelFileGenerationStatus status, string path)
        {
            Status = status;
            ViewerModelPath = path;
        }

        public static ViewerModelFileGeneration Current { get; set; }
        public ViewerModelFileGenerationStatus Status { get; }

        public string ViewerModelPath { get; }

        public static ViewerModelFileGeneration Create(ViewerModelFileGenerationStatus status, string path)
        {
            Current = new ViewerModelFileGeneration(status, path);
            return Current;
        }

        /// <summary>
        /// A state without a viewer file (idle, generating...).
        /// </summary>
        public static ViewerModelFileGeneration Create(ViewerModelFileGenerationStatus status)
        {
            return Create(status, null);
        }
    }
}
