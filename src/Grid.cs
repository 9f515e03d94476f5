/*
 * XML-serialized level record; index parses name as an integer.
 */
using System.Xml.Serialization;

public class Grid
{
	[XmlAttribute("name")]
	public string name;

	[XmlAttribute("grid")]
	public string grid;

	[XmlAttribute("difficulty")]
	public int difficulty;
	
	public int index
	{
		get
		{
			return int.Parse(name);
		}
	}
}
