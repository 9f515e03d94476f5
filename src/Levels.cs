/*
 * XML-serializable store of match-3 level grids and piece pools under a "match3" root element.
 * Both lists are kept private and exposed to XmlSerializer as array properties: getters return a
 * fresh array, so editing it leaves the store unchanged, and setters replace the whole list.
 * Lookups by name scan in order and return the first match; the number-based overloads format the
 * number as a four-digit, zero-padded name, and sorting parses names back to integers.
 */
using System.Collections.Generic;
using System.IO;
using System.Xml;
using System.Xml.Serialization;
using System.Text;

[XmlRoot("match3")]

public class Levels{
	
	protected List<Grid > _grids = new List<Grid>();
	protected List<PoolsXML> _piecesPools = new List<PoolsXML>(); 

	/// <summary>
	/// XmlSerializer needs a public parameterless constructor.
	/// </summary>
	public Levels(){}

	public void Save (string path) {
        XmlSerializer serializer = new XmlSerializer(typeof(Levels));
        // FileMode.Create overwrites an existing file.
        using(StreamWriter stream = new StreamWriter(new FileStream(path, FileMode.Create), Encoding.UTF8))
        {
            serializer.Serialize(stream, this);
        }
    
    }
    
    //Loads the xml directly from the given string. Useful in combination with www.text.
    public static Levels LoadFromText(string text){
        XmlSerializer serializer = new XmlSerializer(typeof(Levels));
        XmlReaderSettings settings = new XmlReaderSettings();
        // DTDs are skipped and no resolver is set, so external references in the text are not
        // fetched.
        settings.DtdProcessing = DtdProcessing.Ignore;
        settings.XmlResolver = null;
        using (XmlReader reader = XmlReader.Create(new StringReader(text), settings))
        {
            return serializer.Deserialize(reader) as Levels;
        }
    }
	
	#region Levels

	[XmlArray("grids")]
    [XmlArrayItem("grid")]
    public Grid[] grids {
        get {
            // Each read copies the list, so loops over grids allocate a new array every time.
            return _grids.ToArray ();
        }
        set {
            // new List copies the given elements; a null array throws here.
            _grids = new List<Grid> (value);
        }
    }
    
    public Grid getLevelByName(string lvlName){
    	foreach (Grid grid in _grids) {
    		if(grid.name.Equals(lvlName)){
    			return grid;
    		}
    	}
    	return null;
    }
    
    public Grid getLevelByNumber(int levelNumber){
    	// Format "0000" pads to four digits: 7 becomes "0007", and 12345 stays "12345".
    	return getLevelByName(levelNumber.ToString ("0000"));
    }
    
    public List<string> getAllLevelsNames(){
    	List<string > names = new List<string >();
    	foreach (Grid grid in _grids) {
    		names.Add(grid.name);
    	}
    	return names;
    }
    
    public bool existLevel(int levelNumber){
    	return existLevel (levelNumber.ToString ("0000"));
    }
    
    
    public bool existLevel(string levelName){
    	foreach (Grid grid in _grids) {
    			if(grid.name.Equals(levelName)){
    				return true;
    				}
    		}
    	return false;
    }
    
    /// <summary>
    /// Returns an empty array when no grid has that difficulty.
    /// </summary>
    public Grid[] getGridsByDifficulty(int dif){
    	List<Grid > matchingGrids = new List<Grid>();
    	foreach(Grid g in _grids){
    		if(g.difficulty == dif){
    				matchingGrids.Add (g);
    			}
    		}
    	return matchingGrids.ToArray ();
    }
    
    /// <summary>
    /// Duplicates are allowed; name lookups then return the earliest one.
    /// </summary>
    public void addLevel(Grid level){
    	_grids.Add (level);
    }
    
    public void removeLevel(Grid level){
    	_grids.Remove (level);
    }
    
    /// <summary>
    /// Bubble sort over parsed names: each pass swaps neighbours whose number is larger, and
    /// _grids.Count passes leave the list ascending. Equal numbers such as "7" and "0007" keep
    /// their order. int.Parse throws FormatException on any name that is not an integer.
    /// </summary>
    public void sortLevels(){
    	Grid a;
    	for (int i=0; i < _grids.Count; i++) {
    		for (int j=0; j < _grids.Count - 1; j++) {
    			// Comparing numbers rather than strings puts "9" before "10".
    			if(int.Parse(_grids[j].name) > int.Parse(_grids[j+1].name)){
    				a = _grids[j+1];
    				_grids[j+1] = _grids[j];
    				_grids[j] = a;
    				}
    			}
    		}
    	}
    
#endregion
	
#region piecesPools
	[XmlArray("piecesPools")]
    [XmlArrayItem("pool")]
	public PoolsXML[] pools{
		get{
			return _piecesPools.ToArray ();
			}
		set{
			_piecesPools = new List<PoolsXML> (value);
			}
		}
		
	/// <summary>
	/// null when no pool has that name.
	/// </summary>
	public PoolsXML getPoolByName(string poolName){
		foreach (PoolsXML p in _piecesPools) {
			if(p.name.Equals(poolName)){
				return p;
				}
			}
		return null;
		}
	
	public PoolsXML getPoolByNumber(int poolNumber){
		return getPoolByName(poolNumber.ToString ("0000"));
		}
	
	public List<string> getAllPoolNames(){
		List<string > names = new List<string >();
    	foreach (PoolsXML p in _piecesPools) {
    		names.Add(p.name);
    		}
    	return names;
		}
		
	public PoolsXML[] getPoolsByDifficulty(int dif){
    	List<PoolsXML > matchingPools = new List<PoolsXML>();
    	foreach(PoolsXML p in _piecesPools){
    		if(p.difficulty == dif){
    				matchingPools.Add (p);
    			}
    		}
    	return matchingPools.ToArray ();
		}
	
	public bool existPool(int poolNumber){
		return existPool (poolNumber.ToString ("0000"));
		}
	
	public bool existPool(string poolName){
    	foreach (PoolsXML p in _piecesPools) {
    			if(p.name.Equals(poolName)){
    				return true;
    				}
    		}
    	return false;
		}
	
	public void addPool(PoolsXML pool){
    	_piecesPools.Add (pool);
		}
    
    public void removePool(PoolsXML pool){
    	_piecesPools.Remove (pool);
		}
    
    /// <summary>
    /// Same bubble sort as sortLevels, applied to pools and with the same int.Parse requirement on
    /// names.
    /// </summary>
    public void sortPools(){
    	PoolsXML a;
    	for (int i=0; i < _piecesPools.Count; i++) {
    		for (int j=0; j < _piecesPools.Count - 1; j++) {
    			if(int.Parse(_piecesPools[j].name) > int.Parse(_piecesPools[j+1].name)){
    				a = _piecesPools[j+1];
    				_piecesPools[j+1] = _piecesPools[j];
    				_piecesPools[j] = a;
    				}
    			}
    		}
    	
		}
#endregion
	
	

}

/// <summary>
/// One pool of pieces, written as three attributes of a "pool" element.
/// </summary>
public class PoolsXML{
	[XmlAttribute("name")]
	public string name;	
	[XmlAttribute("pieces")]
	public string pieces;	
	[XmlAttribute("difficulty")]
	public int difficulty;
	
	public PoolsXML(){}
	/// <summary>
	/// Throws FormatException when the name is not an integer.
	/// </summary>
	public int index {get{ return int.Parse (name);}} 
	}
