/*
 * Applies one set of consignation edits to all consignation_equipment rows matched by an SQL
 * restriction fragment, instead of to a single row. Setters store a value and raise a per-field
 * flag. Save turns those flags into either a DELETE over the matched rows, or an INSERT of missing
 * rows followed by an UPDATE of only the flagged columns. lInAdditionOrder, set in the
 * constructor, picks which occurrence table the restriction joins, and ClearPendingEdits resets
 * the flags after each write.
 */
using System.Linq;
using Vulcan;
using Torvoza.Galtenix.Library;
using Torvoza.Galtenix.SQL;

namespace Torvoza.Galtenix.Classes
{
    [System.Runtime.InteropServices.StructLayout(System.Runtime.InteropServices.LayoutKind.Auto, CharSet = System.Runtime.InteropServices.CharSet.Auto)]
    public class ConsignationMultipleEditOccurrence : PurchaseOccurrenceAccumulated
    {
        #region Members EXPORT:landscape

        /// <summary>
        /// True once rows for the restriction are taken to exist; a delete while this is false
        /// opens no query at all.
        /// </summary>
        protected bool lReceived;

        protected __VODate dFollowUpDeadline;

        protected bool lFollowup;

        /// <summary>
        /// lSetComment to lSetStatus mark the fields assigned since the last save. Save adds a SET
        /// clause only for these, so untouched columns keep their per-row values.
        /// </summary>
        protected bool lSetComment;

        protected bool lSetFollowup;

        protected bool lSetFollowupBy;

        protected bool lSetFollowupDeadline;

        protected bool lSetStatus;

        /// <summary>
        /// Values for the ? placeholders in cItemRestrictionQueryPart, in placeholder order. Save
        /// appends them after its own parameters because the restriction text ends every statement.
        /// </summary>
        protected __Array



        aItemRestrictionQueryPart;

        #endregion

        #region External members

        protected bool lInAdditionOrder;
        protected string cComment;
        protected string cFollowupBy;
        protected string cStatus;
        protected string cItemRestrictionQueryPart;

        #endregion

        public ConsignationMultipleEditOccurrence(DBItem oItem,DBItem oOccursIn,Project oProject) : base(oItem,oOccursIn,null,oProject)
        {
                       lInAdditionOrder = false;
            cComment = "";
            cFollowupBy = "";
            cStatus = "";
            cItemRestrictionQueryPart = "";
            // An ADDITIONORDER container makes Save use addition_order_occurrence; any other
            // container uses order_occurrence joined with agreement_occurrence.
            if (VulcanRTFuncs.Functions.IsInstanceOfUsual(__Usual.op_Implicit(oOccursIn), "ADDITIONORDER"))
            {
                lInAdditionOrder = true;
            }
            return;
        }

        /// <summary>
        /// Every setter in this class stores its value, marks a change, sets Received to true so a
        /// pending delete is dropped, and raises its own flag so the UPDATE writes it.
        /// </summary>
        public virtual string Comment
            {
                set
                {cComment = value;
lHasChanged = true;
Received = true;
lSetComment = true;
                }
                }

                public virtual string FollowupBy
            {
                set
                {cFollowupBy = value;
lHasChanged = true;
Received = true;
lSetFollowupBy = true;
                }
                }

                /// <summary>
                /// Note, that the setting of received is special.
                /// it does not remove a record from the database
                /// but sets a flag lInitial in order to keep
                /// track of how many changes were done.
                /// The actual removing must be done in the save
                /// method.
                /// </summary>
                public virtual bool Received
            {
                set
                {
                // Save checks lDeleted first, so false here outweighs pending edits until a setter
                // sets Received back to true.
                if (value)
                {
                    lDeleted = false;
                }
                else
                {
                    lDeleted = true;
                }
                }
                }
                public override bool Save()
        {
            var lRetVal = default(bool);
            var oQuery = default(Vo.Library.SQLQuery);
            var lSuccess = default(bool);
        var lSetFirst = false;
        string cQuery = "";
        string cTableRestriction = "";
        __Array aParam = null;
        ConsignationManager oManager = (ConsignationManager) oProject.ConsignationManager;
        // Target shared by DELETE ... USING and UPDATE ... FROM. For an addition order it reads
        // addition_order_occurrence ooc WHERE consignation_equipment.occurrence_id =
        // ooc.occurrence_id and, followed by the restriction.
        cTableRestriction = (lInAdditionOrder ? " addition_order_occurrence ooc " : " agreement_occurrence ao JOIN order_occurrence ooc USING (occurrence_id) ") + "WHERE consignation_equipment.occurrence_id = ooc.occurrence_id and " + cItemRestrictionQueryPart;
        // One false flag per restriction parameter, so the UPDATE's flag array matches its value
        // array in length and order.
        aParam = VulcanRTFuncs.Functions.ArrayCreate(VulcanRTFuncs.Functions.ALen(aItemRestrictionQueryPart));
        VulcanRTFuncs.Functions.AFill(aParam, false);

        // Flags are cleared on this path too, so edits made before Received went false are
        // discarded rather than written later.
        if (lDeleted)
        {
            lDeleted = false;
            ClearPendingEdits();
            if (!lReceived)
            {
                return true;
            }
            else
            {

                oQuery = new Vo.Library.SQLQuery(oProject.Connection, "DELETE FROM consignation_equipment USING " + cTableRestriction, aItemRestrictionQueryPart, false);
                // Set before the result is known; the DELETE's success is still what Save returns.
                lReceived = false;
            }
        }
        else
        {
            if (lHasChanged)
            {
                
                // Note hardcoded index of consignationequipmentstatus. Who cares...
                cQuery = " INSERT INTO consignation_equipment (status, occurrence_id, individual_id, quantity) " + " SELECT ?, ooc.occurrence_id, ai.individual_id, CASE WHEN ai.individual_id IS NULL THEN ooc.quantity ELSE 1 END "    ;
                if (lInAdditionOrder)
                {
                    cQuery += " FROM addition_order_occurrence ooc ";
                }
                else
                {
                    cQuery += " FROM order_occurrence ooc JOIN agreement_occurrence aoc USING (occurrence_id, agreement_id) ";
                }

                cQuery += "\tLEFT JOIN article_individual ai USING (occurrence_id) " + " WHERE NOT EXISTS (SELECT * FROM consignation_equipment ce WHERE ce.occurrence_id=ooc.occurrence_id AND "   + "\t\t\t(ce.individual_id=ai.individual_id OR ce.individual_id IS NULL AND ai.individual_id IS NULL)) "   + "\tAND " + cItemRestrictionQueryPart;
                oQuery = new Vo.Library.SQLQuery(oProject.Connection, cQuery, global::Library.Functions.ArrayMerge(new __Array(oManager.ConsignationEquipmentStatusOptions[0]), aItemRestrictionQueryPart), false);
                // On failure the flags stay set, so a later Save retries the same edits.
                if (!oQuery.Success)
                {
                    oQuery.Close();
                    return false;
                }

                oQuery.Close();
                var aSqlQueryParam = new __Array();
                var aParamLog = new __Array();
                // lSetFirst opens the first flagged field with SET and each later one with a
                // comma. With comment and status flagged, the text is UPDATE
                // consignation_equipment SET comment = ?, status = ? before the FROM part.
                lSetFirst = true;
                cQuery = "UPDATE consignation_equipment ";
                
                if (lSetComment)
                {
                    cQuery+=(!lSetFirst ? ", " : "SET ") + " comment = ? ";
                    if (lSetFirst)
                    {
                        lSetFirst = false;
                    }
                    // Value and flag are appended together so both arrays keep matching positions;
                    // only the followup boolean gets a false flag.
                    VulcanRTFuncs.Functions.AAdd(aSqlQueryParam, cComment);
                    VulcanRTFuncs.Functions.AAdd(aParamLog, true);
                }
                if (lSetFollowup)
                {
                    cQuery+=(!lSetFirst ? ", " : "SET ") + " followup =? ";
                    if (lSetFirst)
                    {
                        lSetFirst = false;
                    }
                    VulcanRTFuncs.Functions.AAdd(aSqlQueryParam, lFollowup);
                    VulcanRTFuncs.Functions.AAdd(aParamLog, false);
                }
                if (lSetFollowupBy)
                {
                    cQuery+=(!lSetFirst ? ", " : "SET ") + " followup_by =? ";
                    if (lSetFirst)
                    {
                        lSetFirst = false;
                    }
                    VulcanRTFuncs.Functions.AAdd(aSqlQueryParam, cFollowupBy);
                    VulcanRTFuncs.Functions.AAdd(aParamLog, true);
                }
                if (lSetFollowupDeadline)
                {
                    cQuery+=(!lSetFirst ? ", " : "SET ") + " followup_deadline =? ";
                    if (lSetFirst)
                    {
                        lSetFirst = false;
                    }
                    VulcanRTFuncs.Functions.AAdd(aSqlQueryParam, dFollowUpDeadline);
                    VulcanRTFuncs.Functions.AAdd(aParamLog, true);
                }
                if (lSetStatus)
                {
                    cQuery += (!lSetFirst ? ", " : "SET ") + " status = ? ";
                    if (lSetFirst)
                    {
                        lSetFirst = false;
                    }
                    VulcanRTFuncs.Functions.AAdd(aSqlQueryParam, cStatus);
                    VulcanRTFuncs.Functions.AAdd(aParamLog, true);
                }
                cQuery += " FROM " + cTableRestriction;
                oQuery = new Vo.Library.SQLQuery(oProject.Connection, cQuery, global::Library.Functions.ArrayMerge(aSqlQueryParam, aItemRestrictionQueryPart), global::Library.Functions.ArrayMerge(aParamLog, aParam));
                ClearPendingEdits();
                // The INSERT has made the rows exist, so lReceived is set even before the UPDATE
                // result is read in the tail below.
                lReceived = true;
            }
            else
            {
                return true;
            }
        }
        
        // Shared tail for DELETE and UPDATE: the statement's success is returned and the query
        // closed.
        lSuccess = oQuery.Success;
        oQuery.Close();
        lRetVal = lSuccess;
        return lRetVal;
    }

    /// <summary>
    /// Clears the changed flag and the flags of the pending field edits.
    /// </summary>
    private void ClearPendingEdits()
    {
        lHasChanged = false;
        lSetComment = false;
        lSetFollowup = false;
        lSetFollowupBy = false;
        lSetFollowupDeadline = false;
        lSetStatus = false;
    }

    public virtual bool Followup
            {
                set
                {
                lFollowup = value;
                lHasChanged = true;
                Received = true;
                lSetFollowup = true;}
                }
                public virtual __VODate FollowupDeadline
            {
                set
                {
                dFollowUpDeadline = value;
                lHasChanged = true;
                Received = true;
                lSetFollowupDeadline = true;
                }
                }
                public virtual string Status
            {
                set
                {cStatus = value;
lHasChanged = true;
Received = true;
lSetStatus = true;
                }
                }
                /// <summary>
                /// Loads nothing and returns false; the accumulated subclass overrides it to read
                /// aggregate values.
                /// </summary>
                public override bool Load(Vo.Library.SQLQuery oQuery)
        {
            return false;
        }
    }
}
