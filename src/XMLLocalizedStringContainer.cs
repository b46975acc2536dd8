/*
 * Maps a localization XML file for XmlSerializer. The root stringresources holds a strings list of
 * string elements. Each string element has an id attribute, and each untagged field is read from a
 * child element of the same name, one per language.
 */
using System.Collections.Generic;
using System.Xml.Serialization;

[XmlRoot("stringresources")]
public class XMLLocalizedStringContainer
{
    [XmlArray("strings")]
    [XmlArrayItem("string")]
    public List<XMLLocalizedStringNode> xmlLocalizedStringNodes = new List<XMLLocalizedStringNode>();
}

public class XMLLocalizedStringNode
{
    [XmlAttribute("id")]
    public string id;    
    
    public string en;
    public string sk;
    public string es;
    
    public string pt;
    public string it;
    public string de;
    
    public string fr;
    public string ru;
    
    public string chn;
    public string chns;
}
