/*
 * Article pane of the tender group occurrence split window: it lists accumulated occurrence rows
 * in eight columns, opens the article or offered article behind a row, and starts drags that its
 * owner can take over. Each row is a TenderGroupOccurrenceAccumulated holding either an Article or
 * an OfferedArticle, and DoOpen, GetListItemDesc and _UpdateItem branch on which one is present.
 * The constructor fetches the project's ArticleManager and replaces the column arrays before
 * building the list.
 */
using Vulcan;
using PurchaseArticleOccurrenceWindow = Torvoza.Galtenix.PurchaseArticleOccurrenceWindow;
using OfferedArticleSpesificationWindowStarter = Torvoza.Galtenix.OfferedArticleSpesificationWindowStarter;

public class TenderGroupAOWin : PurchaseArticleOccurrenceWindow
{
    /// <summary>
    /// Set in the constructor from the project's late-bound ArticleManager; DoOpen uses it to open
    /// plain articles.
    /// </summary>
    protected ArticleManager oManager;

    //do not allow adding the same article to the same level twice..
    public override void _UpdateItem(Torvoza.Galtenix.Classes.DBRecord oItem, Vulcan.__Symbol sAction)
    {
        //Do not allow to add the same article to the same level again
        if (VulcanRTFuncs.Functions.IsInstanceOfUsual(__Usual.op_Implicit(oItem), "ARTICLE"))
        {
            // Article updates are redirected to the existing row that wraps them, found by
            // comparing each row's Article by reference with oItem. For example, with three rows
            // where the second wraps oItem, lFound becomes true at i = 2 and oAE stays that row.
            bool lFound = false;
            Torvoza.Galtenix.Classes.TenderGroupOccurrenceAccumulated oAE = null;

            for (uint i = 1, upperBound = VulcanRTFuncs.Functions.ALen(this.aItems); i <= upperBound; i += 1)
            {
                oAE = (Torvoza.Galtenix.Classes.TenderGroupOccurrenceAccumulated)Vulcan.__Usual.ToObject(this.aItems.__GetElement((int)i - 1));
                if (!VulcanRTFuncs.Functions.Empty(__Usual.op_Implicit(oAE)) && (object)oAE.Article == (object)oItem)
                {
                    lFound = true;
                }
                else
                {
                    continue;
                }
                break;
            }
            // An article that no row wraps is dropped here and never reaches the base; other
            // record types skip the search and go straight to the base.
            if (!lFound)
            {
                return;
            }
            // The base receives the wrapper row, not the article itself.
            oItem = oAE;
        }
        base._UpdateItem(oItem, sAction);
    }

    public override void DoOpen(Torvoza.Galtenix.Classes.DBRecord oItem)
    {
        Torvoza.Galtenix.Classes.TenderGroupOccurrenceAccumulated oTGOA = (Torvoza.Galtenix.Classes.TenderGroupOccurrenceAccumulated)oItem;

        if (!VulcanRTFuncs.Functions.Empty(__Usual.op_Implicit(oTGOA)))
        {
            // The article wins when a row has both; the offered article is only tried when Article
            // is empty.
            if (!VulcanRTFuncs.Functions.Empty(__Usual.op_Implicit(oTGOA.Article)))
            {
                this.oManager.OpenArticle(oTGOA.Article, this);
            }
            else if (!VulcanRTFuncs.Functions.Empty(__Usual.op_Implicit(oTGOA.OfferedArticle)))
            {
                Torvoza.Galtenix.Classes.OfferedArticle oOA = oTGOA.OfferedArticle;

                // The offered article must load before its window starts; a failed load opens
                // nothing.
                if (!oOA.Load(null))
                {
                    return;
                }

                // The fifth argument is true only when the user's TenderRights exceed 1, so 2
                // gives true and 1 gives false.
                new OfferedArticleSpesificationWindowStarter().Start(this.oProject, oOA, null, true, (int)this.oProject.User.TenderRights > 1, string.Empty);
            }
        }
    }

    [Vulcan.Internal.ClipperCallingConvention(new string[] { })]
    public virtual void ArticleMenuOpenArticle(params Vulcan.__Usual[] a)
    {
        // Context menu handler: opens the selected row, and DoOpen does nothing when that record
        // is empty.
        this.DoOpen(this.GetSelectedDBRecord());
    }

    public TenderGroupAOWin(Vulcan.__Usual oOwner, Vulcan.__Usual oProject, Domain.EquipmentListType oListType) : base(oOwner, oProject, Vulcan.__Usual._NIL, Vulcan.__Usual._NIL, Vulcan.__Usual.op_Implicit(oListType))
    {
        this.oManager = (ArticleManager)Vulcan.__Usual.ToObject(VulcanRTFuncs.Functions.IVarGet(Vulcan.__Usual.ToObject(oProject), "ArticleManager"));

        //changing here the column fields
        {
            // The four column arrays are parallel with eight entries each: index i of fields,
            // names, widths and types describes column i, so adding or moving a column means
            // editing all four in step. Nested entries are three-element arrays naming
            // GETARTICLEATTRIBUTE and an attribute symbol instead of a plain field name.
            this.aListViewColumFields = new __Array(new __Usual[] {
				"ArticleNumber",
				"name",
				new __Array(new __Usual[] {
					1,
					new __Symbol("GETARTICLEATTRIBUTE"),
					new __Symbol("_BIMID")
				}),
				new __Array(new __Usual[] {
					1,
					new __Symbol("GETARTICLEATTRIBUTE"),
					new __Symbol("PRICE")
				}),
				"Quantity",
				"GrossQuantity",
				new __Array(new __Usual[] {
					1,
					new __Symbol("GETARTICLEATTRIBUTE"),
					new __Symbol("BUDGETGROUP")
				}),
				new __Array(new __Usual[] {
					1,
					new __Symbol("GETARTICLEATTRIBUTE"),
					new __Symbol("RESPONSIBILITY")
				})
			});
        }

        //Change here the column header names
        {
            this.aListViewColumNames = new __Array(new __Usual[] {
			Languages.Language.GetLang("LANG_ARTICLE_NO") + ":",
			Languages.Language.GetLang("LANG_NAME") + ":",
			Languages.Language.GetLang("LANG_BIM_ID") + ":",
			Languages.Language.GetLang("LANG_PRICE") + ":",
			Languages.Language.GetLang("LANG_NET"),
			Languages.Language.GetLang("LANG_GROSS"),
			Languages.Language.GetLang("LANG_BUDGETGROUP"),
			Languages.Language.GetLang("LANG_RESPONSIBILITY")
        });
        }

        //changing the column widths
        {
            this.aListViewColumWidth = new __Array(new __Usual[] {
			10,
			30,
			12,
			12,
			8,
			8,
			10,
			10
        });
        }
        {
            // Only the price column is typed Price, and the net and gross quantity columns I; the
            // rest stay untyped.
            this.aListViewColumType = new __Array(new __Usual[] {
    					"",
						"",
    					"",
						"Price",
						"I",
						"I",
						"",
						""
    				});
        }
        this.BuildListView();

        this.ListView.EnableDragDrop(true);

        this.oListView.ContextMenu = new Vo.ProjectLibrary.ContextMenu(new __Usual[] {
			new __Array(new __Usual[] {
				1069//Avaa tuote
			}),
			oProject,
			4
		});
    }

    [Vulcan.Internal.ClipperCallingConvention(new string[] { "oItem", "cDefaultName" })]
    public override Vulcan.__Usual GetListItemDesc(params Vulcan.__Usual[] a)
    {
        Vulcan.__Usual result;
        Vulcan.__Usual oItem = default(Vulcan.__Usual);
        Vulcan.__Usual cDefaultName;

        if ((a != null) && (a.Length >= 1))
        {
            oItem = a[0];
            if (a.Length >= 2)
            {
                cDefaultName = a[1];
            }
        }

        Torvoza.Galtenix.Classes.TenderGroupOccurrenceAccumulated oTGOA = (Torvoza.Galtenix.Classes.TenderGroupOccurrenceAccumulated)Vulcan.__Usual.ToObject(oItem);

        // oItem must hold a TenderGroupOccurrenceAccumulated. The test reads Item, not Article: an
        // article row yields a DBRecordListItemDesc that carries the article object besides its
        // number, an offered article row gets just its number, and any other row an empty text.
        if (VulcanRTFuncs.Functions.IsInstanceOfUsual(__Usual.op_Implicit(oTGOA.Item), "ARTICLE"))
        {
            Torvoza.Galtenix.Classes.Article oArticle = (Torvoza.Galtenix.Classes.Article)oTGOA.Item;

            result = __Usual.op_Implicit(new Torvoza.Galtenix.Classes.DBRecordListItemDesc(new __Usual[] {
    				   oArticle.ArticleNumber,
    				   __Usual.op_Implicit(oArticle)
    			   }));
        }
        else if (VulcanRTFuncs.Functions.IsInstanceOfUsual(__Usual.op_Implicit(oTGOA.OfferedArticle), "OFFEREDARTICLE"))
        {
            Torvoza.Galtenix.Classes.OfferedArticle oArticle = (Torvoza.Galtenix.Classes.OfferedArticle)oTGOA.OfferedArticle;

            result = __Usual.op_Implicit(new Vo.Library.ListItemDesc(new __Usual[] {
    				   oArticle.ArticleNumber
    			   }));
        }
        else
        {
            result = __Usual.op_Implicit(new Vo.Library.ListItemDesc(new __Usual[] {
    				   ""
    			   }));
        }

        return result;
    }

    [Vulcan.Internal.ClipperCallingConvention(new string[] { "oEvent" })]
    public override unsafe Vulcan.__Usual ListViewItemDrag(params Vulcan.__Usual[] a)
    {
        Vulcan.__Usual result;
        Vulcan.__Usual oEvent = default(Vulcan.__Usual);
        if ((a != null) && (a.Length >= 1))
        {
            oEvent = a[0];
        }

        Vulcan.VO.Window oWin = null;

        // The base drag runs first, and its result is what this method returns; the owner hook
        // only adds mouse handling.
        Vulcan.__Usual aRet = base.ListViewItemDrag(oEvent);

        if (VulcanRTFuncs.Functions.IsMethod(Vulcan.__Usual.ToObject(this.Owner), "STARTDRAG"))
        {
            // In the split window, StartDrag forwards to that window's real owner, which supplies
            // the window to capture.
            oWin = (Vulcan.VO.Window)Vulcan.__Usual.ToObject(VulcanRTFuncs.Functions.Send(new __Usual[] { this.Owner, new __Symbol("STARTDRAG"), __Usual.op_Implicit(this) }));
        }

        if (!VulcanRTFuncs.Functions.Empty(oWin))
        {
            VulcanVOWin32APILibrary.Functions.ShowCursor(true);
            // Showing the cursor and capturing the mouse to the returned window sends later mouse
            // input there during the drag; an empty result skips both.
            VulcanVOWin32APILibrary.Functions.SetCapture(oWin.Handle());
        }

        result = aRet;
        return result;
    }
}
