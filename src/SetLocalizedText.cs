/*
 * Builds the text of a TextMeshPro label from one or two localization IDs when the object wakes.
 * Each string is fetched, turned to the chosen case, wrapped in its prefix and suffix, and given
 * rich-text weight tags. Only the first string can be colored. A non-empty second ID adds a new
 * line after the first string.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Threading;

/// <summary>
/// The case styles map to the branches in GetStr. UNFORMATTED, or any other value, leaves the text
/// unchanged.
/// </summary>
public enum CASE_TYPE { UPPER_FIRST = 1, LOWER = 2, UPPER = 3, UNFORMATTED = 4 }

public class SetLocalizedText : MonoBehaviour
{
    [Space]
    public CASE_TYPE caseType = CASE_TYPE.UPPER_FIRST;

    public string StringID;
    public string String2ID;

    public string joinAtStart = "";
    public string joinAtEnd = "";

    public string joinAtStart2 = "";
    public string joinAtEnd2 = "";

    [Header("Extra - STRING 1")]
    public bool string1Bold;
    public bool string1ExtraBold;
    public bool string1Colored;
    public Color String1Color;

    [Header("Extra - STRING 2")]
    public bool string2Bold;
    public bool string2ExtraBold;

    int lastLang;
    
    void Awake()
    {
        LocalizeText();
    }
    
    string GetStr( string id )
    {
        // The text is lowercased before title casing, so "HELLO world" becomes "Hello World" under
        // the current thread culture. The two-character sequence \n becomes a real line break in
        // every branch.
        if ( caseType == CASE_TYPE.UPPER_FIRST )
            return Thread.CurrentThread.CurrentCulture.TextInfo.ToTitleCase( ( LocalizationManager.i.GetText( id ).Replace("\\n", "\n") ).ToLower() );
        if ( caseType == CASE_TYPE.UPPER )
            return LocalizationManager.i.GetText( id ).Replace( "\\n", "\n" ).ToUpper();
        if ( caseType == CASE_TYPE.LOWER )
            return LocalizationManager.i.GetText( id ).Replace("\\n", "\n").ToLower();
        
        return LocalizationManager.i.GetText( id ).Replace("\\n", "\n");
    }

    /// <summary>
    /// Runs from Awake once and is public, so it can be called again to rebuild the label.
    /// </summary>
    public void LocalizeText()
    {
        string helperS1 = GetStr(StringID);
        
        // Affixes are added before the tags, so they share the first string's weight and color.
        helperS1 = joinAtStart + helperS1 + joinAtEnd;
        
        // bold settings
        if ( string1ExtraBold )
            helperS1 = "<font-weight=800>" + helperS1 + "</font-weight>";
        else if ( string1Bold )
            helperS1 = "<b>" + helperS1 + "</b>";
        
        // colored
        if ( string1Colored )
            helperS1 = "<color=#" + ColorUtility.ToHtmlStringRGB( String1Color ) + ">" + helperS1 + "</color>";
        
        // Second text
        if ( String2ID != null && String2ID.Length > 0 )
        {
            string hs3 = GetStr( String2ID );
            
            hs3 = joinAtStart2 + hs3 + joinAtEnd2;

            if ( string2ExtraBold )
                hs3 = "<font-weight=800>" + hs3 + "</font-weight>";
            else if ( string2Bold )
                hs3 = "<b>" + hs3 + "</b>";
            
            // Joining with a line break puts the second string on its own line, with its own
            // weight tags.
            helperS1 = $"{helperS1}\n{hs3}";
        }

        // TextMeshProUGUI is preferred, and TMP_Text is used as the fallback for other text
        // components.
        if ( GetComponent<TMPro.TextMeshProUGUI>() )
            GetComponent<TMPro.TextMeshProUGUI>().text = helperS1;
        else GetComponent<TMPro.TMP_Text>().text = helperS1;
    }
}
