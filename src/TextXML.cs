/*
 * Id and text pair mapped from XML attributes for XmlSerializer.
 */
using UnityEngine;
using System.Xml;
using System.Xml.Serialization;

public class TextXML
{
	[XmlAttribute("id")]
	public string id;	
	[XmlAttribute("text")]
	public string text;
}
