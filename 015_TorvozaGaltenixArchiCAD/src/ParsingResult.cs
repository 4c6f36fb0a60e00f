/*
 * Pairs an input value with the result parsed from it, as a mutable value type.
 */
namespace Torvoza.Galtenix.ArchiCAD
{
	internal struct ParsingResult<TOrigin, TResult>
	{
		public ParsingResult(TOrigin source, TResult parsed) : this()
		{
			Source = source;
			Parsed = parsed;
		}

		public TOrigin Source { get; set; }
		public TResult Parsed { get; set; }
	}
}
