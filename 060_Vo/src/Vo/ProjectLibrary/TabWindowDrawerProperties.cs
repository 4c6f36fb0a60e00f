/*
 * Settings for DynamicTabWindow, which passes them to DrawTabs when the dialog is drawn. Each
 * option is a protected field behind a virtual get/set property with no checks, so any value is
 * accepted. Defaults are set in the constructor.
 */
using Vulcan;

namespace Vo.ProjectLibrary
{
	public class TabWindowDrawerProperties
	{
		protected bool lDrawLazy;
		protected bool lDrawTabs;
		protected bool lTexture;
		protected bool lTabStyleFillWidth;
		protected bool lDrawAllInFirstColumn;
		protected bool lNotifySelectedControl;
		protected bool lAllowSaveUsingChangeList;
		protected bool lAllowSaveUsingLogNote;
		protected bool lForceSaveUsingChangeList;
		protected bool lAutoSaveWhenRemovingElement;
		protected int nTopSpacing;
		protected int nLeftRightSpacing;
		protected int nColumnSpacing;
		protected int nRowSpacing;
		protected DrawerProperties oGroupDrawerProperties;
		protected bool lAlignGroupsToMaxLabel;

		public virtual bool AlignGroupsToMaxLabel
		{
			get { return lAlignGroupsToMaxLabel; }
			set { lAlignGroupsToMaxLabel = value; }
		}

		public virtual bool AllowSaveUsingChangeList
		{
			get { return lAllowSaveUsingChangeList; }
			set { lAllowSaveUsingChangeList = value; }
		}

		public virtual bool AllowSaveUsingLogNote
		{
			get { return lAllowSaveUsingLogNote; }
			set { lAllowSaveUsingLogNote = value; }
		}

		public virtual bool DrawTabs
		{
			get { return lDrawTabs; }
			set { lDrawTabs = value; }
		}

		public virtual int LeftRightSpacing
		{
			get { return nLeftRightSpacing; }
			set { nLeftRightSpacing = value; }
		}

		public virtual bool Texture
		{
			get { return lTexture; }
			set { lTexture = value; }
		}

		public virtual int ColumnSpacing
		{
			get { return nColumnSpacing; }
			set { nColumnSpacing = value; }
		}

		public virtual bool DrawAllInFirstColumn
		{
			get { return lDrawAllInFirstColumn; }
			set { lDrawAllInFirstColumn = value; }
		}

		public virtual bool DrawLazy
		{
			get { return lDrawLazy; }
			set { lDrawLazy = value; }
		}

		/// <summary>
		/// The arguments are ignored. DrawTabs and Texture default to true and the other flags set
		/// here to false. The save-related flags and AlignGroupsToMaxLabel are not assigned, so
		/// they keep the default of false. Top spacing is 6 and the other spacings are 5.
		/// </summary>
		public TabWindowDrawerProperties(params __Usual[] _p)
		{
			lDrawLazy = false;
			lDrawTabs = true;
			lTexture = true;
			lTabStyleFillWidth = false;
			lNotifySelectedControl = false;
			lDrawAllInFirstColumn = false;
			nTopSpacing = 6;
			nLeftRightSpacing = 5;
			nColumnSpacing = 5;
			nRowSpacing = 5;
			// Each instance gets its own group drawer settings, starting at row spacing 1, caption
			// height 6, border padding 5 and element spacing 4.
			oGroupDrawerProperties = new DrawerProperties();
			oGroupDrawerProperties.VerticalSpacingBetweenRows = 1;
			oGroupDrawerProperties.CaptionHeightBelowBorder = 6;
			oGroupDrawerProperties.BorderPadding = 5;
			oGroupDrawerProperties.HorizontalSpacingBetweenElements = 4;
		}

		public virtual bool ForceSaveUsingChangeList
		{
			get { return lForceSaveUsingChangeList; }
			set { lForceSaveUsingChangeList = value; }
		}

		public virtual bool TabStyleFillWidth
		{
			get { return lTabStyleFillWidth; }
			set { lTabStyleFillWidth = value; }
		}

		/// <summary>
		/// The getter returns the same instance the class holds, so changes made through it alter
		/// these settings directly; the setter replaces the instance.
		/// </summary>
		public virtual DrawerProperties GroupDrawerProperties
		{
			get { return oGroupDrawerProperties; }
			set { oGroupDrawerProperties = value; }
		}

		public virtual bool NotifySelectedControl
		{
			get { return lNotifySelectedControl; }
			set { lNotifySelectedControl = value; }
		}

		public virtual int RowSpacing
		{
			get { return nRowSpacing; }
			set { nRowSpacing = value; }
		}

		public virtual int TopSpacing
		{
			get { return nTopSpacing; }
			set { nTopSpacing = value; }
		}
	}
}
