#pragma warning disable 1591

using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using Vulcan;
using Vulcan.VO;
/// <summary>
/// Holds the entries of one classification type, keyed by string. A key can appear only once,
/// because a Dictionary throws on a duplicate Add.
/// </summary>
public class ClassificationTypeInfo
{
	
	private int nTypeID;
	private System.Collections.Generic.Dictionary<string, int> oEntries;
	
	public ClassificationTypeInfo(int nTypeId)
	{
		this.nTypeID = nTypeId;
		this.oEntries = new System.Collections.Generic.Dictionary<string, int>();
	}
	
	public virtual int TypeId
	{
		get
		{
			int result = this.nTypeID;
			return result;
		}
	}
	
	public virtual System.Collections.Generic.Dictionary<string, int> Entries
	{
		get
		{
			System.Collections.Generic.Dictionary<string, int> result = this.oEntries;
			return result;
		}
	}
}
