/*
 * Lists standard rooms and room templates from the project's standard_room table, with a radio
 * group choosing which kind is listed. ConfigureDialog settles which options to offer from the
 * show flags, the project's enable settings and the equipment list types, shrinks the list view,
 * builds one radio button per option and picks a default. Each radio click goes through
 * ButtonClick to FillListView, which turns the selected radio value into an SQL query for the base
 * list filling. The radio values 1 to 4, and EQUIPMENT_TEMPLATE_BASE plus a type index, are the
 * contract between button setup and query choice.
 */
using System.Collections.Generic;
using System.Windows.Forms;
using Vulcan;
using Vulcan.VO;

using Vo.ProjectLibrary;
using Vo.Library;

using ListVar = Vulcan.__Array;
using UsualVar = Vulcan.__Usual;
using VulcanRTFunctions = VulcanRTFuncs;

using Torvoza.Galtenix.Library;
using Torvoza.Galtenix.Classes;
using Desktop.Common;
using Domain;
using Torvoza.Galtenix.Excel;
using Frontend;
using Infrastructure;

using Desktop.Common.Dialogs.Legacy;
using Torvoza.Galtenix.Resources;
using Languages;



namespace Torvoza.Galtenix.DropComponents
{
    using Language = Languages.Language;
public class StandardRoomSelectorDialog : ListSelectorDialog
{
   /// <summary>
   /// Radio value of the first equipment list type; the button for type index n gets this value
   /// plus n, and FillListView subtracts it back.
   /// </summary>
   int EQUIPMENT_TEMPLATE_BASE;
   protected Vulcan.VO.RadioButtonGroup oRB;
   protected Torvoza.Galtenix.Classes.Project oProject;
   protected bool lShowAll;
   protected bool lShowStandardRooms;
   protected bool lShowRFPTemplates;
   protected bool lShowRoomSurfaceTreatmentTemplates;

   /// <summary>
   /// Equipment list types offered as separate template options; when null, ConfigureDialog offers
   /// no equipment option.
   /// </summary>
   IList<EquipmentListType> oEquipmentListTypes;

/// <summary>
/// Must run before FillListView, which reads oRB, the group this method creates; it may also clear
/// the show flags.
/// </summary>
void ConfigureDialog()
{
   ListVar aButtons;
   int nType;
   int nOffset=20,nGroupHeight;
   bool lShowEquipmentTemplates=oEquipmentListTypes!=null;
   
   // The project's enable settings only narrow the template options when standard rooms are shown.
   if (lShowStandardRooms)
   {
      if (lShowEquipmentTemplates && !oProject.IsEnableEquipmentTemplates)
         lShowEquipmentTemplates=false;
         
      if (lShowRFPTemplates && !oProject.IsEnableRFPTemplates)
         lShowRFPTemplates=false;
         
      if (lShowRoomSurfaceTreatmentTemplates && !oProject.IsEnableRoomSurfaceTreatmentTemplates)
         lShowRoomSurfaceTreatmentTemplates=false;
   }
   
   // With only standard rooms left, All would list the same rows as the standard-room option
   // (template_type IS NULL), so it is dropped.
   if (lShowAll    && lShowStandardRooms && !lShowEquipmentTemplates && !lShowRFPTemplates && !lShowRoomSurfaceTreatmentTemplates)
      lShowAll=false;
   
   
   Caption=Language.GetLang("LANG_SHOW");
   aListViewColumFields = new ListVar(new UsualVar[] { "room_func_no","name","programmed_sqm","id" });
   aListViewColumNames =
      new ListVar(new UsualVar[] { Language.GetLang("LANG_CODE"), Language.GetLang("LANG_STANDARDROOMNAME"), Language.GetLang("LANG_STANDARDROM_AREA"), "" });
   aListViewColumWidth = new ListVar(new UsualVar[] { 8, 16,8,0 });
   BuildListView();
   
   // nOffset starts at 20 and grows 20 per radio button; e.g. All, standard rooms and two
   // equipment types give 20+20+20+40 = 100, so the list loses 120 of height.
   if (lShowAll)
      nOffset=nOffset+20;
   
   if (lShowStandardRooms)
      nOffset=nOffset+20;
      
   if (lShowEquipmentTemplates)
      nOffset=nOffset+20*oEquipmentListTypes.Count;
   
   if (lShowRFPTemplates)
      nOffset=nOffset+20;
      
   if (lShowRoomSurfaceTreatmentTemplates)
      nOffset=nOffset+20;
      
   oListView.OwnerAlignment=0;
   oListView.Size = new Dimension(VulcanRTFunctions.Functions.IVarGet(UsualVar.ToObject(oListView.Size), "Width"), VulcanRTFunctions.Functions.IVarGet(UsualVar.ToObject(oListView.Size), "Height")-nOffset-20);
   oListView.OwnerAlignment=1408;
   nGroupHeight=nOffset;
   
   aButtons = new ListVar(new UsualVar[0]);
   // Each button is placed at list height plus nOffset plus 10, and nOffset drops 20 after each;
   // in the example All sits at height+110, standard rooms at height+90, the equipment buttons at
   // height+70 and height+50.
   if (lShowAll)
   {
       VulcanRTFunctions.Functions.AAdd(aButtons, new ListVar(new UsualVar[] { new Vulcan.VO.RadioButton( __Usual.op_Implicit(this), 234, new Point(15, VulcanRTFunctions.Functions.IVarGet(UsualVar.ToObject(oListView.Size), "Height")+nOffset+10), new Dimension(200, 20), Language.GetLang("LANG_ALL"), 0x04000000u ), 1 }));
       nOffset=nOffset-20;
   }
   if (lShowStandardRooms)
   {
       VulcanRTFunctions.Functions.AAdd(aButtons, new ListVar(new UsualVar[] { new Vulcan.VO.RadioButton( __Usual.op_Implicit(this), 345, new Point(15, VulcanRTFunctions.Functions.IVarGet(UsualVar.ToObject(oListView.Size), "Height")+nOffset+10), new Dimension(200, 20), Language.GetLang("LANG_STANDARD_ROOM"), 0x04000000u ), 2 }));
       nOffset=nOffset-20;
   }
   if (lShowRFPTemplates)
   {
       VulcanRTFunctions.Functions.AAdd(aButtons, new ListVar(new UsualVar[] { new Vulcan.VO.RadioButton( __Usual.op_Implicit(this), 567, new Point(15, VulcanRTFunctions.Functions.IVarGet(UsualVar.ToObject(oListView.Size), "Height")+nOffset+10), new Dimension(200, 20), Language.GetLang("LANG_RFP_TEMPLATES"), 0x04000000u ), 3 }));
       nOffset=nOffset-20;
   }
   if (lShowRoomSurfaceTreatmentTemplates)
   {
       VulcanRTFunctions.Functions.AAdd(aButtons, new ListVar(new UsualVar[] { new Vulcan.VO.RadioButton( __Usual.op_Implicit(this), 568, new Point(15, VulcanRTFunctions.Functions.IVarGet(UsualVar.ToObject(oListView.Size), "Height")+nOffset+10), new Dimension(200, 20), Language.GetLang("LANG_ROOM_SURFACE_TREATMENT_TEMPLATES"), 0x04000000u ), 4 }));
       nOffset=nOffset-20;
   }
   
   // Equipment buttons come last, one per type, labelled with the type name plus the lowercased
   // templates word.
   if (lShowEquipmentTemplates)
   {
      nType=0;
      while (nType<=oEquipmentListTypes.Count-1)
      {
         VulcanRTFunctions.Functions.AAdd(aButtons, new ListVar(new UsualVar[] { new Vulcan.VO.RadioButton( __Usual.op_Implicit(this), 456, new Point(15, VulcanRTFunctions.Functions.IVarGet(UsualVar.ToObject(oListView.Size), "Height")+nOffset+10), new Dimension(200, 20), global::Library.Functions.EscapeAmpersand(oEquipmentListTypes[nType].Name) + " " + VulcanRTFunctions.Functions.Lower( Language.GetLang("LANG_TEMPLATES") ), 0x04000000u ), EQUIPMENT_TEMPLATE_BASE+nType }));
         nOffset=nOffset-20;
         nType++;
      }
   }
   
   oRB = new RadioButtonGroup(__Usual.op_Implicit(this), 123, new Point(10, VulcanRTFunctions.Functions.IVarGet(UsualVar.ToObject(oListView.Size), "Height")+45), new Dimension(270, nGroupHeight), Language.GetLang("LANG_SHOW"));
   oRB.SetExStyle(0x20,true);
   oRB.SetStyle(0x04000000u, true);
   oRB.FillUsing(aButtons);
   // Default prefers standard rooms, then RFP templates, then surface treatment templates, then
   // the first equipment type, and falls back to All.
   if (lShowStandardRooms)
   {
      oRB.Value=(UsualVar)2;
   }
   else
   {
      if (lShowRFPTemplates)
      {
          oRB.Value=(UsualVar)3;
      }
      else
      {
         if (lShowRoomSurfaceTreatmentTemplates)
         {
            oRB.Value=(UsualVar)4;
         }
         else
         {
            if(lShowEquipmentTemplates)
               oRB.Value=(UsualVar)EQUIPMENT_TEMPLATE_BASE;
            else
               oRB.Value=(UsualVar)1;
         }
      }
   }
   
   oRB.Show();
   FillListView((SQLQuery)null);
}




/// <summary>
/// With the Clipper calling convention the event is the first optional argument, left NIL when
/// absent. Base handling runs first; only radio button clicks then reload the list.
/// </summary>
[Vulcan.Internal.ClipperCallingConvention(new string[] { "oEvent" })]
public override UsualVar ButtonClick(params UsualVar[] aArgs)
{
    UsualVar oEvent = default(UsualVar);
    if (aArgs != null && aArgs.Length > 0)
    {
        oEvent = aArgs[0];
    }
    
    base.ButtonClick(oEvent);
    
    if ( VulcanRTFunctions.Functions.IsInstanceOf( UsualVar.ToObject(VulcanRTFunctions.Functions.IVarGet(UsualVar.ToObject(oEvent), "Control")), "RADIOBUTTON" ))
    {
       FillListView((SQLQuery)null);
    }
    
    
    return UsualVar._NIL;
}


#region Other Instance Methods...

/// <summary>
/// Ignores the incoming query and builds its own from oRB.Value, with lst holding the parameter for
/// '?' or null when there is none. On failure the list is not refilled; the query is closed either
/// way.
/// </summary>
public override void FillListView(SQLQuery oQuery)
{
    string sQuery="";
    int nIndex;
    ListVar lst=null;
   
   // All selects exactly the columns in aListViewColumFields and ORs in each enabled template
   // kind, taking equipment templates only for the first equipment list type.
   if (oRB.Value==1)
   {
      sQuery="SELECT id, room_func_no, name, programmed_sqm FROM standard_room  WHERE template_type IS NULL ";
      // Equipment rows join All whenever types exist, unless standard rooms are shown and the
      // project has equipment templates switched off.
      if (oEquipmentListTypes!=null && oEquipmentListTypes.Count>0 && (!lShowStandardRooms || oProject.IsEnableEquipmentTemplates))
      {
	     sQuery=sQuery+" OR (template_type = 'E' AND equipment_list_type_id = ?)";
         lst=new ListVar( new UsualVar[] { oEquipmentListTypes[0].Id });
      }
      if (lShowRFPTemplates)
	      sQuery=sQuery+" OR template_type = 'R'";
	  if (lShowRoomSurfaceTreatmentTemplates)
		  sQuery=sQuery+" OR template_type = 'S'";
	  sQuery=sQuery+" ORDER BY room_func_no";
   }
   else
   {
      if (oRB.Value == (UsualVar)2 )
      {
	     sQuery="SELECT * FROM standard_room WHERE template_type IS NULL ORDER BY room_func_no";
	  }
	  else
	  {
	     if ( oRB.Value == (UsualVar)3 )
         {
	        sQuery="SELECT * FROM standard_room WHERE template_type='R' ORDER BY room_func_no";
         }
		 else 
         {
	        if ( oRB.Value == (UsualVar)4 )
            {
		       sQuery="SELECT * FROM standard_room WHERE template_type='S' ORDER BY room_func_no";
            }
	        else
	        {
               // With several types the index is the radio value minus EQUIPMENT_TEMPLATE_BASE,
               // e.g. the third type's button gives index 2; with one type, index 0 is used
               // directly.
               if (oEquipmentListTypes.Count>1)
               {
	              sQuery="SELECT * FROM standard_room WHERE template_type='E' AND equipment_list_type_id = ? ORDER BY room_func_no";
		          nIndex=(int)oRB.Value-EQUIPMENT_TEMPLATE_BASE;
                  lst=new ListVar( new UsualVar[] { oEquipmentListTypes[nIndex].Id });
               }
               else
               {
	              sQuery="SELECT * FROM standard_room WHERE template_type='E' AND equipment_list_type_id = ? ORDER BY room_func_no";
                  lst=new ListVar( new UsualVar[] { oEquipmentListTypes[0].Id });
               }
            }
         }
      }
   }
   
   oQuery = new Vo.Library.SQLQuery( oProject.Connection, sQuery, lst);
   
   if(oQuery.Success)
   {
      base.FillListView(oQuery);
   }
   
   oQuery.Close();
}

#endregion Other Instance Methods...

}
}
