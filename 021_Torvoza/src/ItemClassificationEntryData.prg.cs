/*
 * Holds one article's classification assignment for a given type during item import.
 * ItemClassificationEntryDataImporter reads its flags to choose between insert, delete and update.
 * Only a change of ClassificationEntryId through its setter marks the entry as changed; the
 * constructors assign fields directly, so a freshly built entry reports no change.
 */
#pragma warning disable 1591

using System.Runtime.InteropServices;
using System.Windows;
using System.Windows.Controls;
using Vulcan;
using Vulcan.VO;
[StructLayout(LayoutKind.Auto)]
public class ItemClassificationEntryData
{
	
	/// <summary>
	/// Leaves the entry id at 0 until the setter assigns one; assigning any nonzero value then
	/// counts as a change.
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
			return this.nArticleId;
		}
	}
	
	public virtual int ClassificationEntryId
	{
		get
		{
			return this.nClassificationEntryId;
		}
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
			return this.nClassificationTypeId;
		}
	}
	
	public virtual bool HasChanged
	{
		get
		{
			return this.lHasChanged;
		}
	}
	
	public virtual string ItemNumber
	{
		get
		{
			return this.cItemNumber;
		}
	}
	
	/// <summary>
	/// NewEntry and Deleted are plain flags; the importer checks NewEntry first, so an entry marked
	/// both is inserted.
	/// </summary>
	public virtual bool NewEntry
	{
		get
		{
			return this.lNewEntry;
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
			return this.lDeleted;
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
