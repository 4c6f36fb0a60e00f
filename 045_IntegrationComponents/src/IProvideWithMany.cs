namespace Integration.Components
{
	/// <summary>
	/// Its Get has the same signature as the inherited one, so one public Get satisfies both
	/// interfaces.
	/// </summary>
	public interface IProvideWithMany <out TOut> : IProvideWith <System.Collections.Generic.IEnumerable <TOut>>
	{
		System.Collections.Generic.IEnumerable <TOut> Get();
	}
}
