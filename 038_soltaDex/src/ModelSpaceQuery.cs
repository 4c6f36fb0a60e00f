namespace soltaDex
{
    public class ModelSpaceQuery : Query
    {
        // Constructor using ModelSpace reference
        public ModelSpaceQuery(ModelSpace ModelSpace) : base(ModelSpace)
        {
        }
    }
}
