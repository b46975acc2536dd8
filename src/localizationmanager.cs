/*
 * Loads translated strings from an XML text resource and serves them by id for one language. init
 * must run before GetText. It creates the outer dictionary, has initStrings fill one id-to-text
 * dictionary per language code, and maps a Unity language name to a code, falling back to "en".
 * The shared object comes from i, which creates it on first use.
 */
using System.Collections.Generic;
using System.Xml.Serialization;
using System.IO;
using UnityEngine;

public class LocalizationManager
{
    /// <summary>
    /// Each code must also be a field name on the XML node type, since initStrings reads it by
    /// reflection.
    /// </summary>
    string[] languages = new string[]
    {
        "en",
        "de",
        "fr",
        "es",
        "pt",
        "it",
        "ru"
    };

   

    public static LocalizationManager instance;

    public static LocalizationManager i
    {
        get
        {
            if(instance == null)
            {
                instance = new LocalizationManager();
            }
            return instance;
        }
    }

    Dictionary<string, Dictionary<string, string>> localizedContent;

    /// <summary>
    /// Keys are SystemLanguage names; Slovak maps to English text.
    /// </summary>
    Dictionary<string, string> unityLanguages = new Dictionary<string, string>()
    {
        {"English", "en"},
        {"German", "de"},
        {"French", "fr"},
        {"Spanish", "es"},
        {"Portuguese", "pt"},
        {"Italian", "it"},
        {"Russian", "ru"},
        {"Slovak", "en"}
    };

    string _currentLanguage = "en";



    public LocalizationManager()
    {

    }

    /// <summary>
    /// Relies on init having created localizedContent. A node type lacking a field for a listed
    /// code makes GetField return null and throw, and a repeated id throws from Dictionary.Add.
    /// </summary>
    public void initStrings()
    {
        XmlSerializer serializer = new XmlSerializer(typeof(XMLLocalizedStringContainer));

        var stream = new MemoryStream(((Resources.Load("localized_texts/" + "LStrings") as TextAsset)).bytes, false);
        XMLLocalizedStringContainer localizedstranslations = serializer.Deserialize(stream) as XMLLocalizedStringContainer;
        stream.Close();
        for (int i = 0; i < languages.Length; i++)
        {
            Dictionary<string, string> elements = new Dictionary<string, string>();
            string lang = languages[i];
            for (int j = 0; j < localizedstranslations.xmlLocalizedStringNodes.Count; j++)
            {
                object node = localizedstranslations.xmlLocalizedStringNodes[j];
                object obj = node.GetType().GetField(lang).GetValue(node);
                string translation = (string)obj;
                elements.Add(localizedstranslations.xmlLocalizedStringNodes[j].id, translation);
            }
            localizedContent.Add(lang, elements);
        }
    }

    /// <summary>
    /// Asks Android's default Locale for its language name in English. Any failure there, as off
    /// Android, returns Unity's system language, and a name that is not a SystemLanguage member
    /// gives Unknown.
    /// </summary>
    public static SystemLanguage GetApplicationSystemLanguage()
    {
        string deviceLanguage = "English";

        try
        {
            AndroidJavaClass javaLocale = new AndroidJavaClass("java/util/Locale");
            AndroidJavaObject userLocale = javaLocale.CallStatic<AndroidJavaObject>("getDefault");
            AndroidJavaObject engLocale = javaLocale.GetStatic<AndroidJavaObject>("US");

            deviceLanguage = userLocale.Call<string>("getDisplayLanguage", engLocale);
        }
        catch
        {
            return Application.systemLanguage;
        }

        SystemLanguage res;
        try
        { res = (SystemLanguage)System.Enum.Parse(typeof(SystemLanguage), deviceLanguage); }
        catch
        { res = SystemLanguage.Unknown; }
        return res;
    }

    public void init(string currentLanguage)
    {
        localizedContent = new Dictionary<string, Dictionary<string, string>>();

        initStrings();
        string lang = "";
        // Names missing from the table use English.
        if(unityLanguages.TryGetValue(currentLanguage, out lang))
        {
            _currentLanguage = lang;
        }
        else _currentLanguage = "en";
    }

    /// <summary>
    /// A missing id returns an empty string and logs the exception instead of throwing.
    /// </summary>
    public string GetText(string ID)
    {
        try
        {
            return localizedContent[_currentLanguage][ID];
        }
        catch (KeyNotFoundException ex)
        {
            Debug.Log(ex);
            return "";
        }
    }
}
