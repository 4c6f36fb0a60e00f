#pragma warning disable 1591

using System.Runtime.InteropServices;
using System.Windows;
using System.Windows.Controls;
using Vulcan;
using Vulcan.VO;
/// <summary>
/// Tracks one article's classification for a single type. NewEntry and Deleted are set from
/// outside. HasChanged is set only by a real change of the entry ID.
/// </summary>
[StructLayout(LayoutKind.Auto)]
public class ItemClassificationEntryData
{
	
	/// <summary>
	/// Leaves ClassificationEntryId at 0 until it is set.
	/// </summary>
	public ItemClassificationEntryData(int nArticleId, int nClassificationTypeId, string cItemNumber)
	{
		this.cItemNumber = "";
		this.nArticleId = nArticleId;
		this.nClassificationTypeId = nClassificationTypeId;
		this.cItemNumber = cItemNumber;
	}
	
	public ItemClassificationEntryData(int nArticleId, int nClassificationEntryId, int nClassificationTypeId, string cItemNumber)
	{
		this.cItemNumber = "";
		this.nArticleId = nArticleId;
		this.nClassificationEntryId = nClassificationEntryId;
		this.nClassificationTypeId = nClassificationTypeId;
		this.cItemNumber = cItemNumber;
	}
	
	public virtual int ArticleId
	{
		get
		{
			int result = this.nArticleId;
			return result;
		}
	}
	
	public virtual int ClassificationEntryId
	{
		get
		{
			int result = this.nClassificationEntryId;
			return result;
		}
		// Assigning the same value does not count as a change.
		set
		{
			if (this.nClassificationEntryId != value)
			{
				this.nClassificationEntryId = value;
				this.lHasChanged = true;
			}
		}
	}
	
	public virtual int ClassificationTypeId
	{
		get
		{
			int result = this.nClassificationTypeId;
			return result;
		}
	}
	
	public virtual bool HasChanged
	{
		get
		{
			bool result = this.lHasChanged;
			return result;
		}
	}
	
	public virtual string ItemNumber
	{
		get
		{
			string result = this.cItemNumber;
			return result;
		}
	}
	
	public virtual bool NewEntry
	{
		get
		{
			bool result = this.lNewEntry;
			return result;
		}
		set
		{
			this.lNewEntry = value;
		}
	}
	
	public virtual bool Deleted
	{
		get
		{
			bool result = this.lDeleted;
			return result;
		}
		set
		{
			this.lDeleted = value;
		}
	}
	
	private int nArticleId;
	
	private int nClassificationEntryId;
	
	private int nClassificationTypeId;
	
	private string cItemNumber;
	
	private bool lNewEntry;
	
	private bool lDeleted;
	
	private bool lHasChanged;
}
