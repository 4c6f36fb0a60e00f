/*
 * Tracks the receipt state of ordered equipment stored in consignation_equipment.
 * ConsignationOrderEquipment maps one row, tied to an occurrence and optionally to an article
 * individual. Load fills its fields from a query row. Setters mark changes and route through
 * Received, which turns edits into a pending INSERT or DELETE via lNew and lDeleted. Save runs the
 * pending statement and then saves a changed individual. ConsignationOrderEquipmentAccumulated
 * instead reads aggregate counts for one article in one container, derives a status index from
 * them, and writes through the multi-row base class.
 */
using Vulcan;
using Torvoza.Galtenix.Library;
using Languages;
using Torvoza.Galtenix.SQL;

namespace Torvoza.Galtenix.Classes
{
	using Language = Languages.Language;
    /// <summary>
    /// 	Represents the reciept of an order.
    /// 	An instance either represonts a single article with an individ occurrence, asking and awnsering
    /// 	questions if the article was received or not, and if it was in a good condition. 
    /// 	Or if the order was an ordinary order, instances may represent a collection of articles
    /// 	answering questions if they all were received and in a good condition.
    /// </summary>
    [System.Runtime.InteropServices.StructLayout(System.Runtime.InteropServices.LayoutKind.Auto, CharSet = System.Runtime.InteropServices.CharSet.Auto)]
    public class ConsignationOrderEquipment : PurchaseOccurrence
    {
        #region Members

        /// <summary>
        /// Id of the order occurrence this receipt belongs to. It is kept apart from nID, which
        /// after Load holds the consignation_equipment row id.
        /// </summary>
        protected int nOccurrenceID;
        protected int nIndividualID;
        /// <summary>
        /// True when a consignation_equipment row exists; Load derives it from a non-empty received
        /// column, and Save updates it.
        /// </summary>
        protected bool lReceived;
        protected bool lFollowup;
        protected __VODate dFollowUpDeadline;
        /// <summary>
        /// Quantity ordered for the occurrence; Save copies it into nQuantity when inserting a new
        /// row.
        /// </summary>
        protected int nOrderedQuantity;
        /// <summary>
        /// Present only when the loaded row has an individual_id. Without it, the
        /// individual-specific getters fall back to dashes or an empty string, and their setters do
        /// nothing.
        /// </summary>
        protected ArticleIndividual oArticleIndividual;
        protected Order oOrder;

        #endregion

        #region external members

        public virtual Agreement Agreement
            {
                get
                {
                Agreement retValue;
                // Null when no order is set, otherwise the order's agreement.
                if (VulcanRTFuncs.Functions.Empty(__Usual.op_Implicit(oOrder)))
                {
                    retValue = null;
                }
                else
                {
                    retValue = oOrder.Agreement;
                }
                return retValue;
                }
                }
                public virtual string AlternativID
            {
                get
                {
                string retValue;
                // Dashes stand in when there is no individual; BarCode and SerialNo follow the
                // same rule.
                retValue = (VulcanRTFuncs.Functions.Empty(__Usual.op_Implicit(oArticleIndividual)) ? false : true) ? oArticleIndividual.AlternativID : "---------";
                return retValue;
                }
                set
                {if (!VulcanRTFuncs.Functions.Empty(__Usual.op_Implicit(oArticleIndividual)))
{
                // Marking this object changed also makes the next Save issue an UPDATE. The
                // individual itself is saved afterwards through its own HasChanged.
                oArticleIndividual.AlternativID = value;
                lHasChanged = true;
}
                }
                }
                public virtual string ArticleText
            {
                get
                {
                string retValue;
                // Assumes oItem is an OfferedArticle. The tender article's number and name are
                // preferred, giving for example 4711 - Chair. The model number and offered name
                // are used when the tender article has no number.
                OfferedArticle oOA = (OfferedArticle)oItem;
                string cArticleText = "";
                if (!VulcanRTFuncs.Functions.Empty(oOA.TenderArticle.ArticleNumber))
                {
                    TenderArticle oTendArt = oOA.TenderArticle;
                    cArticleText = oTendArt.ArticleNumber + " - " + oTendArt.Name;
                }
                else
                {
                    cArticleText = oOA.ModelNo + " - " + oOA.Name;
                }
                retValue = cArticleText;
                return retValue;
                }
                }
                public virtual string BarCode
            {
                get
                {
                string retValue;
                retValue = (VulcanRTFuncs.Functions.Empty(__Usual.op_Implicit(oArticleIndividual)) ? false : true) ? oArticleIndividual.BarCode : "---------";
                return retValue;
                }
                }
                public virtual string Comment
            {
                get
                {
                return cComment;
                }
                set
                {
                // Each of these setters acts only on a real change. It then marks the object
                // changed and sets Received to true, so editing an unreceived item schedules an
                // INSERT of a new row carrying the edit.
                if (cComment != value)
                {
                    cComment = value;
                    lHasChanged = true;
                    Received = true;
                }
                }
                }

                /// <summary>
                /// If comment was the only field to be changed
                /// that would not have move the received check-flag
                /// to the changed state, causing no row in the database
                /// to created to indicate the changes made.
                /// </summary>
                public virtual bool Followup
            {
                get
                {
                return lFollowup;
                }
                set
                {
                if (value != lFollowup)
                {
                    lFollowup = value;
                    lHasChanged = true;
                    Received = true;
                }
                }
                }
                public virtual string FollowupBy
            {
                get
                {
                return cFollowupBy;
                }
                set
                {
                if (cFollowupBy != value)
                {
                    cFollowupBy = value;
                    lHasChanged = true;
                    Received = true;
                }
                }
                }
                public virtual __VODate FollowupDeadline
            {
                get
                {
                return dFollowUpDeadline;
                }
                set
                {
                if (value != dFollowUpDeadline)
                {
                    dFollowUpDeadline = value;
                    lHasChanged = true;
                    Received = true;
                }
                }
                }

                public virtual string BimID
            {
                get
                {
                return cBimID;
                }
                }
                public virtual string FollowUpText
            {
                get
                {
                string retValue;
                // Shows the localized yes text when follow-up is set, and an empty string
                // otherwise.
                retValue = lFollowup ? Language.GetLang("LANG_YES") : "";
                return retValue;
                }
                }
                public virtual Order Order
            {
                get
                {
                Order retValue;
                retValue = oOrder;
                return retValue;
                }
                set
                {
                oOrder = value;
                }}
                
            [Vulcan.Internal.ClipperCallingConventionAttribute(new string[] {"uType"})]
            public virtual string GetOrderStatus(params __Usual[] p)
            {
            string retValue;
            __Usual uType = default;
            // uType is optional; without an argument a default __Usual is passed on. Order must be
            // set, or the call below fails.
            if (p != null && p.Length >= 1){
            uType = p[0];}
            retValue = this.Order.GetStatus(uType);
            return retValue;
            }

            public virtual ArticleIndividual Individ
            {
                get
                {
                ArticleIndividual retValue;
                retValue = oArticleIndividual;
                return retValue;
                }}
                public virtual string IndividNo
            {
                get
                {
                string retValue;
                // Unlike the other individual getters, this falls back to an empty string rather
                // than dashes.
                retValue = VulcanRTFuncs.Functions.Empty(__Usual.op_Implicit(oArticleIndividual)) ? "" : oArticleIndividual.ArticleNo;
                return retValue;
                }
                }
                public override int StatusIconIndex
            {
                get
                {
                int retValue;
                // Three cases: 10 when received, 6 for an unreceived item in an addition order,
                // and 5 for any other unreceived item.
                retValue = lReceived ? 10 : (VulcanRTFuncs.Functions.IsInstanceOf(oOrder, "ADDITIONORDER") ? 6 : 5);
                return retValue;
                }
                }
                public virtual string SerialNo
            {
                set
                {if (!VulcanRTFuncs.Functions.Empty(__Usual.op_Implicit(oArticleIndividual)))
{
                oArticleIndividual.SerialNo = value;
                lHasChanged = true;
}
                }
                get
                {
                string retValue;
                retValue = (VulcanRTFuncs.Functions.Empty(__Usual.op_Implicit(oArticleIndividual)) ? false : true) ? oArticleIndividual.SerialNo : "---------";
                return retValue;
                }
                }

                #endregion

                public ConsignationOrderEquipment(DBItem oItem,DBItem oOccursIn,Project oProject,Vo.Library.SQLQuery oQuery) : base(oItem,oOccursIn,oProject,oQuery,null)
        {
            cBimID = "";
            cReceivedDate = "";
            cReceivedBy = "";
            cComment = "";
            cFollowupBy = "";
            // The base constructor sets nID. It is copied here as the occurrence id before Load
            // overwrites nID with the row's own id.
            this.nOccurrenceID = this.nID;
            // Without a query row, the object starts unreceived with empty strings.
            if (!VulcanRTFuncs.Functions.Empty(__Usual.op_Implicit(oQuery)))
            {
                Load(oQuery);
            }
            return;
        }

        #region Members

        protected string cBimID;
        protected string cReceivedDate;
        protected string cReceivedBy;
        protected string cComment;
        protected string cFollowupBy;

        #endregion

        public override bool Load(Vo.Library.SQLQuery oQuery)
        {
            var lRetVal = default(bool);
            // From here on, nID is the consignation_equipment id that Save uses for UPDATE and
            // DELETE.
            this.nID=global::Library.Functions.FromDBToInt(oQuery.FieldGetByName("id"));

            cReceivedDate=global::Library.Functions.FromDBToString(oQuery.FieldGetByName("received"));
            // An empty received value means no receipt row exists; any other value counts as
            // received.
            if(VulcanRTFuncs.Functions.Empty(cReceivedDate))
            {
                lReceived = false;
            }
            else
            {
                lReceived = true;
            }
            cReceivedBy=global::Library.Functions.FromDBToString(oQuery.FieldGetByName("received_by"));
            nQuantity = global::Library.Functions.FromDBToInt(oQuery.FieldGetByName("quantity"));
            nOrderedQuantity=global::Library.Functions.FromDBToInt(oQuery.FieldGetByName("ordered_quantity"));

            cOwner=global::Library.Functions.FromDBToString(oQuery.FieldGetByName("owner"));

            cBimID=global::Library.Functions.FromDBToString(oQuery.FieldGetByName("bim_id"));

            lFollowup = global::Library.Functions.FromDBToLogic(oQuery.FieldGetByName("followup"));
            
            cFollowupBy = global::Library.Functions.FromDBToString(oQuery.FieldGetByName("followup_by"));
            dFollowUpDeadline = global::Library.Functions.FromDBToDate(oQuery.FieldGetByName("followup_deadline"));
            cStatus = global::Library.Functions.FromDBToString(oQuery.FieldGetByName("status"));
            cComment = global::Library.Functions.FromDBToString(oQuery.FieldGetByName("comment"));
            // The individual is built and loaded from this same row, so the query must also carry
            // its columns.
            if (!VulcanRTFuncs.Functions.Empty(oQuery.FieldGetByName("individual_id")))
            {          
        oArticleIndividual = new ArticleIndividual(this, oOccursIn, oProject,oQuery);
                oArticleIndividual.Load(oQuery);
            }
            
            lRetVal = true;
            return lRetVal;
        }
        public override int OccurrenceId
            {
                get
                {
                // Returns the id saved in the constructor, not nID.
                return nOccurrenceID;
                }
                }
                public virtual string ReceivedDate
            {
                get
                {
                return cReceivedDate;
                }
                }
                public virtual int OrderedQuantity
            {
                get
                {
                int retValue;
                retValue = nOrderedQuantity;
                return retValue;
                }
                }
                /// <summary>
                /// Setting true on an item that was not received schedules an INSERT. Setting false
                /// on a received item schedules the DELETE of its row. Setting the stored value
                /// again cancels any pending INSERT or DELETE.
                /// </summary>
                public virtual bool Received
            {
                get
                {
                return lReceived;
                }
                set
                {
                if (value == lReceived)
                {
                    // Back to the stored state: nothing is pending.
                    lNew = false;
                    lDeleted = false;
                }
                else
                {
                    if (value)
                    {
                        lDeleted = false;
                        lNew = true;
                    }
                    else
                    {
                        if (lReceived)
                        {
                            lNew = false;
                            lDeleted = true;
                        }
                    }

                }
                }
                }
                public virtual string ReceivedBy
            {
                get
                {
                return cReceivedBy;
                }
                }
                public virtual string RoomText
            {
                get
                {
                string retValue;
                // Assumes oOccursIn is a Room. With function number 1.02, architect number A12 and
                // name Office, the text is 1.02/A12 - Office. Without an architect number it is
                // 1.02 - Office.
                Room oRoom = (Room)oOccursIn;
                string cArchitectNumber = "";
                if (!VulcanRTFuncs.Functions.Empty(oRoom.ArcitectNumber))
                {
                    cArchitectNumber = "/" + oRoom.ArcitectNumber;
                }
                retValue = oRoom.RoomFunctionNumber + cArchitectNumber + " - " + oRoom.Name;
                return retValue;
                }
                }
                public override bool Save()
        {
            var lRetVal = default(bool);
            var oQuery = default(Vo.Library.SQLQuery);

            var lSuccess = default(bool);
            string cQuery = "";
            ConsignationManager oManager = (ConsignationManager)oProject.ConsignationManager;
            // lDeleted is checked first, then lNew, then lHasChanged. The Received setter never
            // leaves lNew and lDeleted set together.
            if (lDeleted)
            {
                // The row is removed by its own id. lDeleted is cleared even on failure. Only a
                // successful delete resets the fields to the unreceived state, and nID is kept.
                oQuery = new Vo.Library.SQLQuery(oProject.Connection,"DELETE FROM consignation_equipment WHERE id=?",new __Array(nID));
                lDeleted = false;
                if (oQuery.Success)
                {
                    lReceived = false;
                    cReceivedDate = "";
                    cReceivedBy = "";
                    cComment = "";
                    nQuantity = 0;
                    lFollowup = false;
                    cFollowupBy = "";
                    dFollowUpDeadline = new __VODate(0);
                    cStatus ="";
                }
            }
            else
            {
                if (lNew)
                {
                    // The id is taken from the sequence first, so the object knows its row id for
                    // later UPDATE or DELETE calls without reading it back.
                    oQuery = new Vo.Library.SQLQuery(oProject.Connection,"SELECT nextval(?)",new __Array("consignation_equipment_id_seq"));
                    if (!oQuery.Success)
                    {
                        // lNew stays set on this failure, so a later Save tries the insert again.
                        oQuery.Close();
                        return false;
                    }
                    nID = global::Library.Functions.FromDBToInt(oQuery.FieldGet(1));
                    oQuery.Close();
                    
                    // A new receipt records the full ordered quantity. An empty status gets the
                    // manager's first status option.
                    nQuantity = nOrderedQuantity;
                    if(VulcanRTFuncs.Functions.Empty(cStatus))
                    {
                        cStatus=(string)oManager.ConsignationEquipmentStatusOptions[0];
                    }
                    cQuery = "INSERT INTO consignation_equipment (id, occurrence_id, individual_id, comment, quantity, followup, followup_by, followup_deadline, status) " + " VALUES (?,?,?,?,?,?,?,?,?)";

                    // individual_id is 0 when there is no individual. The second array holds one
                    // flag per value, in the same order.
                    oQuery = new Vo.Library.SQLQuery(oProject.Connection, cQuery, new __Array(nID, nOccurrenceID, (!VulcanRTFuncs.Functions.Empty(__Usual.op_Implicit(oArticleIndividual)) ? oArticleIndividual.ID : 0), cComment, nQuantity, lFollowup, cFollowupBy, dFollowUpDeadline, cStatus), new __Array(false, false, true, true, false, false, true, true, false));
                    
                    // lReceived turns true only on success, but lNew and lHasChanged are cleared
                    // either way.
                    if (oQuery.Success)
                    {
                        lReceived = true;
                    }
                    lNew = false;
                    lHasChanged = false;
                }
                else
                {
                    if (lHasChanged)
                    {
                        // Rewrites every editable column by row id. lHasChanged is kept on
                        // failure, so the update can be retried.
                        cQuery = "UPDATE consignation_equipment SET comment=?, quantity=?, followup=?, followup_by=?, followup_deadline=?, status=? WHERE id=?";
                        oQuery = new Vo.Library.SQLQuery(oProject.Connection, cQuery, new __Array(cComment, nQuantity, lFollowup, cFollowupBy, dFollowUpDeadline, cStatus, nID), new __Array(true, false, false, true, true, true, false));
                        if (oQuery.Success)
                        {
                            lHasChanged = false;
                        }
                    }
                    else
                    {
                        // Nothing is pending, so no query runs and the individual is not checked
                        // either.
                        return true;
                    }
                }
            }
            
            lSuccess = oQuery.Success;
            oQuery.Close();
            // Runs after the DELETE, INSERT or UPDATE. The individual's save result does not
            // affect the return value, which reflects only the consignation query.
            if (!VulcanRTFuncs.Functions.Empty(__Usual.op_Implicit(oArticleIndividual)))
            {
                if (oArticleIndividual.HasChanged)
                {
                    oArticleIndividual.Save();
                }
            }
            lRetVal = lSuccess;
            return lRetVal;
        }
        public override string Status
            {
                get
                {
                return base.Status;
                }
                set
                {if (value != cStatus)
{
                cStatus = value;
                lHasChanged = true;
                Received = true;
}
                }
                }
                public virtual Supplier Supplier
            {
                get
                {
                Supplier retValue;
                // Null when there is no order, or when the order has no agreement.
                Agreement oAgree = this.Agreement;
                if (VulcanRTFuncs.Functions.Empty(__Usual.op_Implicit(oAgree)))
                {
                    retValue = null;
                }
                else
                {
                    retValue = oAgree.Supplier;
                }
                return retValue;
                }
                }
            }

    /// <summary>
    /// Summarises all receipt rows for one offered article in one container, and writes edits to
    /// them in bulk through ConsignationMultipleEditOccurrence.
    /// </summary>
    [System.Runtime.InteropServices.StructLayout(System.Runtime.InteropServices.LayoutKind.Auto,CharSet=System.Runtime.InteropServices.CharSet.Auto)]public class ConsignationOrderEquipmentAccumulated : ConsignationMultipleEditOccurrence
        {
        public ConsignationOrderEquipmentAccumulated(DBItem oItem, DBItem oOccursIn, Project oProject) : base(oItem, oOccursIn, oProject)
        {
        }


        #region External members

        protected int nOrderedQuantity;

        /// <summary>
        /// True when any summarised row has follow-up set, as reported by the any_followup column.
        /// </summary>
        protected bool lAnyFollowup;
        protected string cCommonStatus;

        #endregion
        public virtual string AnyFolloupText
            {
                get
                {
                string retValue;
                // Localized yes text when any row needs follow-up, otherwise empty.
                retValue=this.lAnyFollowup?Language.GetLang("LANG_YES"):"";
                return retValue;
            }
        }

        public override bool Load(Vo.Library.SQLQuery oQuery)
        {
            var lRetVal = default(bool);
            ConsignationManager oManager = null;
            var lIndividRetrieved = default(bool);
            int nReceived = 0;
            int nCount = 0;
            string cQuery = "";
            // Without a caller query, this runs the manager's accumulated query for the container
            // and article. It closes that query itself, while a caller's query is left open.
            if (VulcanRTFuncs.Functions.Empty(__Usual.op_Implicit(oQuery)))
            {
                oManager = (ConsignationManager)oProject.ConsignationManager;
                if (lInAdditionOrder)
                {
                    cQuery = oManager.SingleAdditionOrderAccumulatedQuery;
                }
                else
                {
                    cQuery = oManager.SingleOrderAccumulatedQuery;
                }

                oQuery = new Vo.Library.SQLQuery(oProject.Connection, cQuery, new __Array(oOccursIn.ID, this.OfferedArticle.ID));
                // A failed or empty result returns false and leaves the fields unchanged.
                if (! oQuery.Success || oQuery.EOF)
                {
                    oQuery.Close();
                    return false;
                }
                lIndividRetrieved = true;
            }
            
            // Quantity and OrderedQuantity go through setters that can mark the object changed, so
            // HasChanged is reset after them.
            Quantity = global::Library.Functions.FromDBToInt(oQuery.FieldGetByName("quantity_received"));
            OrderedQuantity=global::Library.Functions.FromDBToInt(oQuery.FieldGetByName("quantity_ordered"));
            nReceived=global::Library.Functions.FromDBToInt(oQuery.FieldGetByName("received_count"));
            nCount=global::Library.Functions.FromDBToInt(oQuery.FieldGetByName("order_count"));
            lAnyFollowup=global::Library.Functions.FromDBToLogic(oQuery.FieldGetByName("any_followup"));
            // A common status is kept only when received_count equals order_count, otherwise it is
            // empty. With no rows at all both counts are 0, so the column is still read.
            cCommonStatus=nReceived==nCount?global::Library.Functions.FromDBToString(oQuery.FieldGetByName("common_status")):"";
            HasChanged=false;
            // For example, 2 received of 3 gives StatusIndex 10 and lReceived true; 3 of 3 gives
            // 9; 0 gives 6 for an addition order and 5 otherwise. lReceived tells the base Save
            // whether a delete must run a query.
            if(nReceived>0)
            {
                if(nReceived<nCount)
                {
                    StatusIndex=10;
                }
                else
                {
                    StatusIndex=9;
                }
                lReceived= true;
            }
            else
            {
                if(lInAdditionOrder)
                {
                    StatusIndex= 6;
                }
                else
                {
                    StatusIndex= 5;
                }
                lReceived =false;
            }

            // Only the query opened here is closed.
            if (lIndividRetrieved)
            {
                oQuery.Close();
            }
            lRetVal = true;
            return lRetVal;
        }

        public virtual string CommonStatus
            {
                get
                {
                return this.cCommonStatus;
                }
                }
                public virtual OfferedArticle OfferedArticle
            {
                    get
                    {
                      // Assumes oItem is an OfferedArticle; its ID is the second parameter of the
                      // accumulated query.
                      return (OfferedArticle)oItem;
                    }
              }
              public virtual int OrderedQuantity
            {
                get
                {
                return this.nOrderedQuantity;
                }
                set
                {if(this.nOrderedQuantity != value)
                      {
                        this.lHasChanged  =  true;
                        this.nOrderedQuantity  = value;
                      }
                    }}
            }
    }
