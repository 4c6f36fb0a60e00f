namespace Domain
{
    /// <summary>
    /// Gives the deepest level of the classification entries of one classification type.
    /// </summary>
    public interface IClassificationDepthHelper
    {
        int GetMaxDepth(int forTypeId);
    }
}
