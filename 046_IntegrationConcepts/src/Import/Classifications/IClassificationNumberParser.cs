/*
 * Declares a parser that turns a classification number string into a
 * ClassificationNumberParserResult.
 */
namespace Integration.Concepts.Import.Classifications
{
    public interface IClassificationNumberParser
    {
        ClassificationNumberParserResult Parse(string classificationNumber);
    }
}
