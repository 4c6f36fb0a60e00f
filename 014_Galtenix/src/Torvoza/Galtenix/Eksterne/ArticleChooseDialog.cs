using Vo.Library;
using Vo.ProjectLibrary;
using Vulcan;
using Vulcan.VO;
using Torvoza.Galtenix.Classes;
using Torvoza.Galtenix.Language;
using Domain;
using Ninject;
using EvmeTro_Control;

// oVulcan generated File, do not edit directly
// Class: ArticleChooseDialog
// Generated: 3/17/2022 10:57:36 AM

#pragma warning disable 1591
namespace Torvoza.Galtenix.Eksterne
{
  public class ArticleChooseDialog : DBItemChooseDialog
  {
    public ArticleChooseDialog( Vulcan.VO.Window oOwner , Project oProject , bool lMultiple , string cWhereCondition ) : base(  oOwner ,  Vulcan.__Usual.op_Implicit(oProject) ,  lMultiple )
    { 
      bool lSelectSearch;
      this.Initialize( lMultiple ,  cWhereCondition ,  null ,  (bool)(lSelectSearch = (bool)this.oProject.AppData.GetPreferenceValueAsLogic("SearchAndNavigateViewSelectSearchFirst")));
    }

    public ArticleChooseDialog( Vulcan.VO.Window oOwner , Project oProject , bool lMultiple , string cWhereCondition , EquipmentListType oListType ) : base(  oOwner ,  Vulcan.__Usual.op_Implicit(oProject) ,  lMultiple )
    { 
      bool lSelectSearch;
      this.Initialize( lMultiple ,  cWhereCondition ,  oListType ,  (bool)(lSelectSearch = (bool)this.oProject.AppData.GetPreferenceValueAsLogic("SearchAndNavigateViewSelectSearchFirst")));
    }

    public ArticleChooseDialog( Vulcan.VO.Window oOwner , Project oProject , bool lMultiple , string cWhereCondition , EquipmentListType oListType , bool lSelectSearch ) : base(  oOwner ,  Vulcan.__Usual.op_Implicit(oProject) ,  lMultiple )
    { 
      this.Initialize( lMultiple ,  cWhereCondition ,  oListType ,  lSelectSearch);
    }
    
    public virtual void Refresh(Vo.Library.SQLQuery oQuery)
    {
      this.oSearchWindow.Refresh(oQuery);
    }
  
    public override Vulcan.__Usual Close( params Vulcan.__Usual[] a )
    {
      Vulcan.__Usual oEvent;
      oEvent = a != null && a.Length>0 ? a[0] : default(Vulcan.__Usual);
      Vulcan.__Usual result;
      bool lSelectSearch = false;
      if (this.oTabControl.SelectedTab == (Vulcan.__Usual)new Vulcan.__Symbol("SEARCH"))
      {
        lSelectSearch = true  ;
      }
      this.oProject.AppData.SetGlobalRegistryPreferenceValue("SearchAndNavigateViewSelectSearchFirst", lSelectSearch);
      result = base.Close( oEvent );
      return result;

    }


    private void Initialize( bool lMultiple , string cWhereCondition , EquipmentListType oListType , bool lSelectSearch )
    { 
      this.Pointer = new Vulcan.VO.Pointer(5);
      this.oTreeWindow = new ArticleLevelChooseTreeWindow(this, oProject,  cWhereCondition , oListType);
      this.oTabControl.AppendTab( new Vulcan.__Symbol("CHOOSE") , Language.Language.GetLang("LANG_CHOOSE") ,  oTreeWindow , 0 );
      this.oSearchWindow = new ArticleSearchWindow(this,  oProject , cWhereCondition, oListType, lMultiple);
      this.oTabControl.AppendTab( new Vulcan.__Symbol("SEARCH") , Language.Language.GetLang("LANG_SEARCH")  + " (F3)", this.oSearchWindow , 0 );
      this.oTabControl.SelectTab( new Vulcan.__Symbol("SEARCH"));
      this.oTabControl.SelectTab( new Vulcan.__Symbol("CHOOSE") );
      
      if( lSelectSearch)
      {
        this.oTabControl.SelectTab( new Vulcan.__Symbol("SEARCH"));
      }
      
      this.Pointer = new Vulcan.VO.Pointer(6);
      return;
    }

  }

}
#pragma warning restore 1591
