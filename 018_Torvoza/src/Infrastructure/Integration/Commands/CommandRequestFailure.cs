/*
 * Pairs a description of a domain object with the error reported for it; ToString quotes both, in
 * the form "obj": "error".
 */
namespace Infrastructure.Integration.Commands
{
	using Infrastructure.Framework.Concepts;

	public class CommandRequestFailure : ICommandRequestFailure
	{
		public string DomainObjectDescription { get; set; }

		public string ErrorDescription { get; set; }

		public override string ToString()
		{
			return string.Format("\"{0}\": \"{1}\".", DomainObjectDescription, ErrorDescription);
		}
	}
}
