/*
 * Word counterpart of the Excel export contract: export directly or through a writer.
 */
namespace Vo.Library
{
    public interface IExport2Word
    {
	bool Export2Word();

	bool DoExport2Word(WordListWriter oWriter, int nHeaderStyle);
    }
}
