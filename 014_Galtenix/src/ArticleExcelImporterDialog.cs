/*
 * Imports articles from a spreadsheet into the level tree and maps each classification-code column
 * to the code number in its name. BeforeImport builds the level tree, creates the level item
 * factory and reads the article id sequence. BuildImportAttributes merges the level columns from
 * InitializeAttributes with the article manager's columns. _ValidateImportAttributes then loads
 * the classification type info. AfterImport fills in dependent yes/no fields for imported articles
 * and writes the sequence value back.
 */
using System;
using System.Collections.Generic;
using Torvoza.Galtenix.Classes;
using Vo.ProjectLibrary;
using Vo.Library;

using Vulcan;
using VulcanRTFuncs;
using Array = Vulcan.__Array;
using Usual = Vulcan.__Usual;
using Symbol = Vulcan.__Symbol;
using Codeblock = Vulcan.Codeblock;
using Language = Torvoza.Galtenix.Language;

public partial class ArticleExcelImporterDialog : ExcelImporterWithLevelsDialog
{
    /// <summary>
    /// Set while building attributes to the manager's column whose symbol is NAME, and forced
    /// mandatory so no row is accepted without a name.
    /// </summary>
    protected Torvoza.Galtenix.Classes.SimpleImportAttribute oNameAttribute;

    /// <summary>
    /// Column symbols that start with this text carry a numeric classification entry code after it,
    /// e.g. CLASSIFICATIONCODE12 stands for code 12.
    /// </summary>
    private const string CLASSIFICATION_CODE_ATTRIBUTE_SYMBOL_PREFIX = "CLASSIFICATIONCODE";
    /// <summary>
    /// Rebuilt on every BuildImportAttributes call, keyed by the code parsed from the column
    /// symbol.
    /// </summary>
    private Dictionary<int, Torvoza.Galtenix.Classes.SimpleImportAttribute> oClassificationEntryCodeAttributeMap;
    private Dictionary<int, ClassificationTypeInfo> oClassificationTypeInfoMap;

public override bool AfterImport(params Usual[] a)
{
	bool lRetVal, lRetDynAttribVal = true;
// With no affected rows, or with dynamic attributes left out, the insert is skipped and
// lRetDynAttribVal stays true, so only the base result and the sequence write decide the outcome.
if (oLogger.AffectedRows > 0 && this.IncludeDynamicAttributeInImport())
{
        // Viderefører betingede felt med verdier direkte i samme import som opprettet, unngår dermed å måtte låse og unlocke artiklene 1+ ganger.
        string cSQLCmd;

        // For each logical field f1 named by another field f2's disabled_by array ([3] group, [2]
        // element, [1] field), every article with data in f2 gets a true row for f1, unless it
        // already has one.
        cSQLCmd = "INSERT INTO article_data(flag_no, group_no, group_element_no, field_no, logical_data, article_id) " + 
                 "SELECT DISTINCT f1.flag_no, f1.group_no, f1.group_element_no, f1.field_no, true, d2.article_id " + 
                 "FROM article_field f1, article_field f2, article_data d2 " +
                 "WHERE f1.type='l' " +
                 " AND f1.flag_no=f2.flag_no " +
                 " AND trim(f2.disabled_by[3])=f1.group_no " +
                 " and trim(f2.disabled_by[2]) = f1.group_element_no " +
                 " and trim(f2.disabled_by[1]) = f1.field_no " +
                 " AND d2.flag_no=f2.flag_no and d2.group_no=f2.group_no AND d2.group_element_no=f2.group_element_no AND d2.field_no=f2.field_no " +
                 " AND NOT EXISTS (select * from article_data d1 WHERE d1.flag_no=f1.flag_no and d1.group_no=f1.group_no AND d1.group_element_no=f1.group_element_no AND d1.field_no=f1.field_no AND d1.article_id=d2.article_id)";
        SQLQuery oQuery = new SQLQuery(oProject.Connection, cSQLCmd, (Array) null);
        lRetDynAttribVal = oQuery.Success;
	    oQuery.Close();
}

// The && chain short-circuits: if the base AfterImport or the insert fails, _SetCurrentId is not
// called.
lRetVal = base.AfterImport() && lRetDynAttribVal &&
		  _SetCurrentId("article_article_id_seq");
return lRetVal;
}

public override bool BeforeImport(params Usual[] a)
{
	bool lRetVal;
	ArticleManager oManager = (ArticleManager) oProject.ArticleManager;

    // An empty tree ends the import before the factory is made or the sequence is read.
    oTopLevel = oManager.BuildLevelTree();
	if (VulcanRTFuncs.Functions.Empty(oTopLevel))
	{
		return false;
	}
	else
	{
		oLevelFactory = new ArticleLevelItemFactory(oProject, null);
		// Pairs with _SetCurrentId on the same sequence name in AfterImport.
		lRetVal = _ReadCurrentId("article_article_id_seq");
	}
	return lRetVal;
}
public override bool _ValidateImportAttributes(Array aAttribs)
{
	bool RetVal = base._ValidateImportAttributes(aAttribs);

    // Runs whatever the base validation returns; the base result alone is returned.
    LoadClassificationTypeInfoMap();
	return RetVal;
}

public override Array BuildImportAttributes(params Usual[] a)
{
	Array aRetval;
    Array aImportAttribs;
    int i, iLenImportAttr;
    Torvoza.Galtenix.Classes.SimpleImportAttribute oAttrib;
    string cAttrib = "";

    ArticleManager oArticleManager = (ArticleManager)oProject.ArticleManager;
    aImportAttribs = oArticleManager.ImportAttribs();

    oClassificationEntryCodeAttributeMap = new Dictionary<int, SimpleImportAttribute>();

    iLenImportAttr = (int) VulcanRTFuncs.Functions.ALen(aImportAttribs);

    // Vulcan arrays are 1-based, so the loop runs from 1 to the length inclusive.
    for (i = 1; i <= iLenImportAttr; i++)
    {
        if (VulcanRTFuncs.Functions.IsInstanceOfUsual(aImportAttribs[i], "SIMPLEIMPORTATTRIBUTE")) // Gjelder også DYNAMICIMPORTATTRIBUTE pga arv
        {
            oAttrib = (SimpleImportAttribute) aImportAttribs[i];

            if (oAttrib.AssignSymbol == new Symbol("NAME"))
            {
                oNameAttribute = oAttrib;
                oNameAttribute.IsMandatory = true;
            }
            else
            {
                cAttrib = VulcanRTFuncs.Functions.Symbol2String(oAttrib.AssignSymbol);

                // The prefix test is case-insensitive, but the code is cut from the original
                // string by prefix length. Convert.ToInt32 throws on a non-numeric suffix.
                // Dictionary.Add throws if two columns give the same code.
                if (cAttrib.ToUpper().StartsWith(CLASSIFICATION_CODE_ATTRIBUTE_SYMBOL_PREFIX))
                {
                    int iClassificationEntryCode = Convert.ToInt32(cAttrib.Substring(CLASSIFICATION_CODE_ATTRIBUTE_SYMBOL_PREFIX.Length));
                    oClassificationEntryCodeAttributeMap.Add(iClassificationEntryCode, oAttrib);
                }
            }
        }
    }

    oWindowCache = oProject.ArticleTypeWindowCache;

    oFieldDataManager = new ArticleFieldDataManager(oProject);
    cDynDataName = Language.Language.GetLang("LANG_SPESIFICATION");

    aRetval = Library.Functions.ArrayMerge(aCustomAttributes, aImportAttribs);
    return aRetval;
}


/// <summary>
/// Starts aCustomAttributes empty, so repeated calls do not pile up level columns.
/// </summary>
protected override void InitializeAttributes(params Usual[] a)
{
aCustomAttributes = new Array();

    ArticleManager oArticleManager = (ArticleManager)oProject.ArticleManager;
    _AddLevelAttribs(oArticleManager.LevelNames); 
}



/// <summary>
/// True only for a simple (or derived) attribute whose symbol starts with the classification
/// prefix, checked case-sensitively. NAME gives false, and so does any attribute that is not a
/// simple one.
/// </summary>
private bool SkipAttribute(ImportAttribute oAttribute)
{
	SimpleImportAttribute oSimple;
	string cAttribSymbol = "";

	if (VulcanRTFuncs.Functions.IsInstanceOfUsual(oAttribute, "SIMPLEIMPORTATTRIBUTE")) // Gjelder også DYNAMICIMPORTATTRIBUTE pga arv
	{
		oSimple = (SimpleImportAttribute) oAttribute;
		cAttribSymbol = VulcanRTFuncs.Functions.Symbol2String(oSimple.AssignSymbol);

        if (cAttribSymbol.StartsWith(CLASSIFICATION_CODE_ATTRIBUTE_SYMBOL_PREFIX))
        {
            return true;
        }
    }

	return false;
}
}
