/*
 * An attribute choice shown with a label, group name and string id.
 */
namespace Desktop.Common.Filter.ViewModels
{
    public interface IAttributeOption
	{
		string Label { get; }
		string GroupName { get; }
		string StringId { get; }
	}
}
