/*
 * Groups spatial structure elements that share a label, such as storeys of several buildings with
 * the same name, into one node of a container tree. Each container keeps its grouped elements in
 * aChildElements and its child containers in aChildren. MergeLevelBelow builds the tree downward:
 * it collects the children of all grouped elements per label, recurses, and then sorts. Label,
 * CheckIfUpdateLabel and the context menu read the first grouped element, so at least one element
 * must be added before they are used. Load and Save do nothing and return false.
 */
using System;
using Vulcan;
using static VulcanRTFuncs.Functions;

using Vo.Library;
using Torvoza.Galtenix.Language;

namespace Torvoza.Galtenix.Classes
{
    /// <summary>
    /// Gruppiert Geschosse zu Stockwerksebenen
    /// </summary>
    public class IfcSpatialStructureElementContainer : LevelItem
    {
        /// <summary>
        /// Elements merged into this container; the first one supplies the label and the menu
        /// texts.
        /// </summary>
        private __Array aChildElements;
        private int nContainerCount;
        /// <summary>
        /// IFC class of the grouped elements; it drives GetChildClassName and the string id.
        /// </summary>
        private string cClassName = "";

        /// <summary>
        /// Container für Elemente mit Childs von Ebene Folgehöher
        /// </summary>
        /// <param name="nID">ID des Bauteils</param>
        /// <param name="cClassName">IfcType des CHilds</param>
        /// <param name="cName">Name</param>
        /// <param name="oProject">Project</param>        
        public IfcSpatialStructureElementContainer(int nID, string cClassName, string cName, Project oProject)
            : base(1, cName, oProject)
        {
            this.cClassName = cClassName;

            this.aChildElements = new __Array();
            // The string id is the class name, an underscore and nID as text. nID itself is not
            // passed to the base, which receives 1.
            this.cStrId = this.cClassName + "_" + AsString((__Usual)nID);

        }


      
        public __Array ChildElements
        {
            get { return this.aChildElements; }
        }

        /// <summary>
        /// Findet Container mit cLabel aus aChildren
        /// </summary>
        /// <param name="cLabel">Label des Containers</param>
        /// <returns>IFCSpatialStructureContainer</returns>
        public IfcSpatialStructureElementContainer FindChildContainer(string cLabel)
        {
            int nScan;

            // AScan returns a 1-based position or 0. Matching ignores case, and an empty label
            // never matches, so null is returned in that case.
            nScan = (int)AScan((__Usual)this.aChildren, (__Usual)new LabelMatchBlock(cLabel));

            return nScan > 0 ? (IfcSpatialStructureElementContainer)__Usual.ToObject(this.aChildren.__GetElement(nScan - 1)) : null;
        }


        /// <summary>
        /// Zähler für eindeutige ID der Container
        /// </summary>
        public int ContainerCounter
        {
            get { return this.nContainerCount; }
            set { this.nContainerCount = value; }

        }

        /// <summary>
        /// Prueft ob Label aktualisiert werden muss, falls ja wird dieser im Positiven Fall aktualisiert
        /// </summary>
        /// <returns>Wenn geändert TRUE</returns>
        public bool CheckIfUpdateLabel()
        {

            // Reads element 0 without a check, so at least one element must have been added.
            if ((__Usual)this.Name != IVarGet(__Usual.ToObject(this.aChildElements.__GetElement(0)), "Label"))
            {
                this.Name = (string)IVarGet(__Usual.ToObject(this.aChildElements.__GetElement(0)), "Label");
                return true;
            }

            return false;
        }


        /// <summary>
        /// Einträge des Kontextmenüs für den Container
        /// </summary>
        public sealed override __Array ContextMenuAIDs
        {
            get
            {
                
                __Array aMenu = new __Array();

                IfcSpatialStructureElement oChild = (IfcSpatialStructureElement)__Usual.ToObject(this.aChildElements.__GetElement(0));

   
                // The "new child" entry appears only when the element names a child type, and the
                // "new element" entry only for composition type ELEMENT. Edit and delete are
                // always present. Each entry is an array of id, localized text with the type in
                // lower case, and true.
                if (!Empty((__Usual)oChild.ChildType))
                    AAdd(aMenu, (__Usual)new __Array((__Usual)1032, (__Usual)(Language.Language.GetLang("LANG_NEW") + " " + Lower(oChild.ChildType)), (__Usual)true));


                if (oChild.CompositionType == "ELEMENT")
                    AAdd(aMenu, (__Usual)new __Array((__Usual)1336,
                    (__Usual)(Language.Language.GetLang("LANG_NEW") + " " + Lower(oChild.TypeText)), (__Usual)true));

         

                AAdd(aMenu, (__Usual)new __Array((__Usual)1317, (__Usual)(Language.Language.GetLang("LANG_EDIT") + " " + Lower(oChild.TypeText)), (__Usual)true));
    

                AAdd(aMenu, (__Usual)new __Array((__Usual)1318, (__Usual)(Language.Language.GetLang("LANG_DELETE") + " " + Lower(oChild.TypeText)), (__Usual)true));
                AAdd(aMenu, (__Usual)1354); // Menütrenner


                return aMenu;
            }
        }


        /// <summary>
        /// Liefert FamilyTree als String
        /// </summary>
        public string FamilyTreeLabel
        {
            get
            {
                // Builds a comma-separated path from the root downward by recursing through
                // container parents. For example, a container labelled A under a parentless
                // container labelled P gives "P,A".
                if (IsInstanceOfUsual(__Usual.op_Implicit(this.Parent), "IFCSPATIALSTRUCTUREELEMENTCONTAINER"))
                {
                    
                    IfcSpatialStructureElementContainer oParent = (IfcSpatialStructureElementContainer)this.oParent;

                    return (oParent.FamilyTreeLabel + "," + this.Label);
                    
                }
                else if (!Empty(__Usual.op_Implicit(this.Parent)))
                {
                    return (oParent.Label + "," + this.Label);
                }
                else
                    return this.Label;
                
            }
        }


        public sealed override string Label
        {
            get
            {
                // Before any element is added, the name given at construction serves as the label.
                if (Empty((__Usual)this.aChildElements))
                    return this.Name;

                return (string)IVarGet(__Usual.ToObject(this.aChildElements.__GetElement(0)), "Label");
            }
        }


        /// <summary>
        /// Leere Methode, nicht implementiert
        /// </summary>
        /// <param name="oQuery"></param>
        /// <returns></returns>
        public sealed override bool Load(SQLQuery oQuery)
        {
            return false;

        }


        public void AddChildElement(IfcSpatialStructureElement oElement)
        {
            // There is no duplicate check; the same element added twice appears twice.
            AAdd(this.aChildElements, __Usual.op_Implicit(oElement));
        }

      
        public string GetChildClassName()
        {
            // Maps a level to the class of the next level down: project to site, site to building,
            // and anything else, storeys included, to storey.
            switch(this.cClassName)
            {
                case "IfcProject":
                    return "IfcSite";
                case "IfcSite":
                    return "IfcBuilding";
                default:
                    return "IfcBuildingStorey";
            }
            
        }




        /// <summary>
        /// Returns the next unused counter value, so the caller threads one counter through the
        /// whole tree and each new container gets its own id.
        /// </summary>
        public int MergeLevelBelow(int nContainerCounter)
        {
            /*
             * Gruppiert ChildItems und erstellt Container
             */

            for (int nElement = 1; nElement <= (int)ALen(this.aChildElements); nElement++)
            {
                IfcSpatialStructureElement ele = (IfcSpatialStructureElement)__Usual.ToObject(this.aChildElements.__GetElement(nElement - 1));

                for (int nItem = 1; nItem <= (int)ALen(ele.Children); nItem++)
                {
                    IfcSpatialStructureElement oItem = (IfcSpatialStructureElement)__Usual.ToObject(ele.Children.__GetElement(nItem - 1));

                    // Items from different parent elements whose labels are equal, ignoring case,
                    // share one container. Example: two buildings that each hold storeys "Level 1"
                    // and "Level 2" yield two containers of two storeys each, and the counter
                    // rises by two.
                    int nScan = (int)AScan((__Usual)this.aChildren, (__Usual)new LabelMatchBlock(oItem.Label));

                    IfcSpatialStructureElementContainer oContainer;

                    if (nScan <= 0)
                    {
                        // The post-increment uses the current counter as the id and advances it
                        // for the next new container.
                        oContainer = new IfcSpatialStructureElementContainer(nContainerCounter++, this.GetChildClassName(), oItem.Label, this.oProject);
                        this.AppendChild(oContainer);
                    }
                    else
                    {
                        oContainer = (IfcSpatialStructureElementContainer)__Usual.ToObject(this.aChildren.__GetElement(nScan - 1));
                    }


                    oContainer.AddChildElement(oItem);

                }


            }


            // Recursion starts only after all items of this level are grouped, so each child
            // container has its complete element set before merging its own children.
            if (!Empty((__Usual)this.aChildren))
            {
                for (int nChild = 1; nChild <= (int)ALen(this.aChildren); nChild++)
                {
                    IfcSpatialStructureElementContainer oContainer = (IfcSpatialStructureElementContainer)__Usual.ToObject(this.aChildren.__GetElement(nChild - 1));
                    nContainerCounter = oContainer.MergeLevelBelow(nContainerCounter);
                }

                // Sorting comes last, after recursion, and orders the child containers by
                // comparing labels ignoring case.
                ASort((__Usual)this.aChildren, __Usual._NIL, __Usual._NIL, (__Usual)new LabelSortBlock());

            }




            return nContainerCounter;
            

        }


        public void RemoveChildElement(IfcSpatialStructureElement oElement)
        {
            // Only the first element with an equal GUID is removed; if none matches, nothing
            // changes.
            int nScan = (int)AScan((__Usual)this.aChildElements, (__Usual)new GuidMatchBlock(oElement));

            if (nScan > 0)
            {
                // ADel shifts later entries left and leaves an empty slot at the end, which ASize
                // then cuts off.
                ADel(this.aChildElements, (uint)nScan);
                ASize(this.aChildElements, ALen(this.aChildElements) - 1);

            }

        }

        /// <summary>
        /// Speichert nicht, nicht notwendig, da nur Bauteilstruktur
        /// </summary>
        /// <returns></returns>
        public sealed override bool Save()
        {
            return false;
        }


        /// <summary>
        /// Sucht Element mit gleichem Label (ohne Beachtung der Groß-/Kleinschreibung)
        /// </summary>
        private sealed class LabelMatchBlock : Codeblock
        {
            private string cLabel;

            internal LabelMatchBlock(string cLabel) : base(1)
            {
                this.cLabel = cLabel;
            }

            public override __Usual Eval(params __Usual[] aArgs)
            {
                __Usual x = Codeblock._BlockArg(aArgs, 0);

                // Null or empty search labels never match; otherwise the element's Label is
                // compared ignoring case.
                return (__Usual)(!String.IsNullOrEmpty(this.cLabel)
                    && String.Compare((string)IVarGet(__Usual.ToObject(x), "Label"), this.cLabel, true) == 0);
            }
        }


        /// <summary>
        /// Sortiert nach Label
        /// </summary>
        private sealed class LabelSortBlock : Codeblock
        {
            internal LabelSortBlock() : base(2)
            {
            }

            public override __Usual Eval(params __Usual[] aArgs)
            {
                string cLeft = (string)IVarGet(__Usual.ToObject(Codeblock._BlockArg(aArgs, 0)), "Label");
                string cRight = (string)IVarGet(__Usual.ToObject(Codeblock._BlockArg(aArgs, 1)), "Label");

                // The comparison ignores case, so labels that differ only in case count as equal.
                return (__Usual)(String.Compare(cLeft, cRight, true) > 0);
            }
        }


        /// <summary>
        /// Sucht Element mit gleicher GUID
        /// </summary>
        private sealed class GuidMatchBlock : Codeblock
        {
            private IfcSpatialStructureElement oElement;

            internal GuidMatchBlock(IfcSpatialStructureElement oElement) : base(1)
            {
                this.oElement = oElement;
            }

            public override __Usual Eval(params __Usual[] aArgs)
            {
                __Usual x = Codeblock._BlockArg(aArgs, 0);

                // The two GUID values are compared through usual equality.
                return (__Usual)(IVarGet(__Usual.ToObject(x), "GUID") == (__Usual)this.oElement.GUID);
            }
        }

    }
}
