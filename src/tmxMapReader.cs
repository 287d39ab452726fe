/*
 * Loads a Tiled TMX map from a TextAsset, decrypting it first when EncryptInput is set, and turns
 * it into scene objects placed relative to startPosToRender. Awake picks the level asset and
 * creates the lookup dictionaries, and LoadMap runs ImportTMX, then BuildMap, then hands the map
 * bounds and camSize to the camera and GamePlayManager. ImportTMX fills the layer and object-group
 * dictionaries and sets the grid size, maproot and camSize. BuildMap then spawns prefabs by
 * matching those dictionaries against the MapObjectBuildings and MapLayerBuildings configs.
 * LoadMap needs the dictionaries, so it only works after Awake has run.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using System.Reflection;
using System.Globalization;
using System.IO;
using System.Xml;

public class tmxMapReader : MonoBehaviour {
	#region Classes
	
	/// <summary>
	/// One parsed Tiled object group, keyed by its name in MapObjectDictionary; for SubWater
	/// objects it also holds the generated copies.
	/// </summary>
	public class ObjectGroupData {
		public string name;
		public List<ObjectData> objects = new List<ObjectData>();
		public ObjectGroupData()
		{

		}
	}
	
	/// <summary>
	/// One Tiled object in map pixels; widthByCell and heightByCell are w and h divided by MapXSize
	/// and MapYSize and truncated, e.g. w=120 with MapXSize=40 gives 3.
	/// </summary>
	public class ObjectData {
		public string name;
		public string type;
        public int widthByCell;
        public int heightByCell;
	    public int x;
		public int y;
		public int w;
		public int h;
        public XmlNodeList propertyNodeList;
        public ObjectData()
	    {

	    }

        /// <summary>
        /// Copies every field, but propertyNodeList is a reference, so the copy and the original
        /// share one node list.
        /// </summary>
        public ObjectData(ObjectData other)
	    {
	        this.name = other.name;
	        this.type = other.type;
	        this.widthByCell = other.widthByCell;
	        this.heightByCell = other.heightByCell;
	        this.x = other.x;
            this.y = other.y;
            this.w = other.w;
            this.h = other.h;
            this.propertyNodeList = other.propertyNodeList;
	    }

	    public override string ToString()
	    {
            return base.ToString();
	    }
	}

    public class LayerProxy
    {
        public string name;
        /// <summary>
        /// Global tile ids in row-major order, one per cell; BuildMap treats 0 as an empty cell.
        /// </summary>
        public uint[] tiles;

        public override string ToString()
        {
            return "=============";
        }
    }
	#endregion
	#region private fields

	/// <summary>
	/// Returned by ImportTMX when a layer uses an encoding or compression it cannot read.
	/// </summary>
	private const string FormatErrorString = "Unsupported format error.\nPlease ensure layer data is stored as xml, base64(zlib) * or base64(uncompressed) in TileD preferences.\n\n* - Preferred format";

	/// <summary>
	/// Keyed by object group name; ImportTMX fills it, and BuildMap and getTransformByObjectName
	/// read it.
	/// </summary>
	private Dictionary<string, ObjectGroupData> MapObjectDictionary;
    /// <summary>
    /// Keyed by layer name; BuildMap looks up each MapLayerBuildings entry here.
    /// </summary>
    private Dictionary<string, LayerProxy> MapLayerDictionary;
    /// <summary>
    /// Cleared and refilled for each object config in BuildMap, mapping object names and types to
    /// prefabs.
    /// </summary>
    private Dictionary<string, GameObject> MapPrefabDictionary;

    /// <summary>
    /// Instantiated at three corners of the map (top-left, bottom-left, bottom-right) during
    /// ImportTMX.
    /// </summary>
    public GameObject BoundMapPrefab;

    /// <summary>
    /// When true, Awake keeps the inspector's inputMap and LoadMap skips decryption even if
    /// EncryptInput is set.
    /// </summary>
    public bool testMode;

    public bool autoLoad;
    /// <summary>
    /// Anchor for all spawned content, treated as the centre of cell (0,0); BuildMap also parents
    /// its group objects here.
    /// </summary>
    public Transform startPosToRender;

    /// <summary>
    /// Each entry's layerName is matched against object group names; entries with no match are
    /// skipped.
    /// </summary>
    public List<tmxMapBuildingObject> MapObjectBuildings;
    /// <summary>
    /// Each entry's layerName is matched against tile layer names.
    /// </summary>
    public List<tmxMapBuildingObject> MapLayerBuildings;

    [Header("Prefab config")]
    public float PrefabXSize;
    public float PrefabYSize;

    [Header("Map config")]
    public float MapXSize = 40;
    public float MapYSize = 40;

    public bool EncryptInput = false;
    public TextAsset inputMap;
	#endregion

	#region Properties
	/// <summary>
	/// Set at the end of ImportTMX from tilewidth and tileheight, not from the prefab sizes.
	/// </summary>
	public Rect mapRect;
    public float mapScale = 0.01f;

    [Header("Tile")]
    public PolygonCollider2D TilePolygon;
    /// <summary>
    /// Read from the map node; a missing attribute leaves -1.
    /// </summary>
    private int width, height, tilewidth, tileheight;

	private bool staggered;

    #endregion

    public static tmxMapReader Instance;

    List<LayerProxy> layers = new List<LayerProxy>();
	List<ObjectGroupData> objectGroups = new List<ObjectGroupData>();

	/// <summary>
	/// Resolved by type here, then constructed and called through reflection in ZlibInflate.
	/// </summary>
	Type zlibType = typeof(zlib.ZOutputStream);

    /// <summary>
    /// Top-left corner of the map: half a cell left of and above startPosToRender, so the min/max
    /// methods measure from the cell's edge instead of its centre.
    /// </summary>
    private Vector3 maproot;

    /// <summary>
    /// World position of the screen's top-right pixel, passed to the camera's Ini.
    /// </summary>
    private Vector3 camSize;

	#region Init
	/// <summary>
	/// The level number is 1-based, so level 1 reads LevelAssets[0]. The dictionaries must exist
	/// before LoadMap, which is why they are created ahead of the autoLoad call.
	/// </summary>
	public void Awake ()
	{
	    if (!this.testMode)
	    {
	        this.inputMap = LevelDataAssetManager.Instance.LevelAssets[SingletonClass<GameData>.Instance.currentLevel-1];
	    }

        Debug.Log("LOAD MAP:Current Level=" + SingletonClass<GameData>.Instance.currentLevel + ", WITH DATA=" + this.inputMap.name);

        this.MapObjectDictionary = new Dictionary<string, ObjectGroupData>();
        this.MapLayerDictionary = new Dictionary<string, LayerProxy>();
        this.MapPrefabDictionary = new Dictionary<string, GameObject>();

	    if (autoLoad)
	    {
            LoadMap();
	    }
	}

    /// <summary>
    /// The string ImportTMX returns is only logged, so BuildMap and the camera setup still run
    /// after a layer error, using whatever was parsed before it.
    /// </summary>
    public void LoadMap()
    {
        string strMap = string.Empty;
        if (!EncryptInput)
        {
            strMap = ImportTMX(inputMap.text);
        }
        else
        {
            string mapc = null;
            if (!testMode)
            {
                // Outside test mode, encrypted text is decrypted with the key held by
                // LevelDataAssetManager.
                mapc = EncryptStringSample.StringCipher.Decrypt(inputMap.text, LevelDataAssetManager.Instance.EncryptKey);
            }
            else
            {
                mapc = inputMap.ToString();
            }

            strMap = ImportTMX(mapc);
        }

        Debug.Log("Import Map:" + strMap);

        BuildMap();

        // Bounds come from maproot and the grid size, so they are only valid after ImportTMX has
        // set both.
        GamePlayManager.Instance.cam.Ini(minX(), minY(), maxX(), maxY(), camSize);
        GamePlayManager.Instance.Ini();
    }

	// Use this for initialization
	void Start ()
	{

	}

    /// <summary>
    /// Example: width 30, PrefabXSize 100, mapScale 0.01 gives maproot.x + 30.
    /// </summary>
    public float maxX()
    {
        return this.maproot.x + width * PrefabXSize * mapScale;
    }

    public float minX()
    {
        return this.maproot.x;
    }

    public float minY()
    {
        // Rows run downward from maproot, so the bottom edge is maproot.y minus height cells.
        return this.maproot.y - height * PrefabYSize * mapScale;
    }

    public float maxY()
    {
        return this.maproot.y;
    }

    // Update is called once per frame
	void Update () {
	
	}
	#endregion
	/// <summary>
	/// Returns an empty string on success. On a bad layer it returns a message, and later layers,
	/// object groups and mapRect are then skipped.
	/// </summary>
	private string ImportTMX(string tmxText)
	{
        XmlDocument xml = new XmlDocument();
        // Malformed XML throws here and nothing below runs.
        xml.LoadXml(tmxText);
	    XmlNode mapNode = xml.SelectSingleNode("map");
		width = ReadIntAttribute (mapNode, "width");
		height = ReadIntAttribute (mapNode, "height");
        tilewidth = ReadIntAttribute (mapNode, "tilewidth");
        tileheight = ReadIntAttribute (mapNode, "tileheight");

        // Moves half a cell left and up from the anchor, giving the top-left corner that the
        // bounds and the corner prefabs use.
        maproot = startPosToRender.position + new Vector3(-PrefabXSize/2F*mapScale, PrefabYSize/2F*mapScale, 0);

        Debug.Log(UnityEngine.Screen.width + "_" + UnityEngine.Screen.height);

        // Depends on Camera.main being present when the map is imported.
        this.camSize = Camera.main.ScreenToWorldPoint(new Vector2(UnityEngine.Screen.width, UnityEngine.Screen.height));
        Debug.Log("cam rect " + this.camSize);
        Instantiate(BoundMapPrefab, maproot, Quaternion.identity);
        Instantiate(BoundMapPrefab, maproot + new Vector3(0, -height * PrefabYSize * mapScale, 0), Quaternion.identity);
        Instantiate(BoundMapPrefab, maproot + new Vector3(width * PrefabXSize * mapScale, -height * PrefabYSize * mapScale, 0), Quaternion.identity);
		
		// A missing orientation attribute counts as orthogonal; any value other than orthogonal or
		// staggered throws.
		string orientation = ReadStringAttribute (mapNode, "orientation", "orthogonal");
		if (orientation != "orthogonal" && orientation != "staggered")
			throw new Exception ("ImportTMX only supports orthogonal and staggered tilemaps.\n\n\n");
		staggered = (orientation == "staggered");

		XmlNodeList layerNodes = mapNode.SelectNodes ("layer");
        foreach (XmlNode layerNode in layerNodes) {
			string name = layerNode.Attributes ["name"].Value;
			int levelWidth = ReadIntAttribute (layerNode, "width");
			int levelHeight = ReadIntAttribute (layerNode, "height");
			// Layers must match the map size, because BuildMap turns tile indices into rows and
			// columns using the map width.
			if (levelHeight != height || levelWidth != width)
				return "Layer \"" + name + "\" has invalid dimensions";
			XmlNode dataNode = layerNode.SelectSingleNode ("data");
			// A missing encoding or compression attribute becomes an empty string, which selects
			// the plain XML or uncompressed path below.
			string encoding = (dataNode.Attributes ["encoding"] != null) ? dataNode.Attributes ["encoding"].Value : string.Empty;
			string compression = (dataNode.Attributes ["compression"] != null) ? dataNode.Attributes ["compression"].Value : string.Empty;
			uint[] tiles = null;

			if (encoding == "base64") {
				if (compression == "zlib") {
                    Debug.Log(dataNode.InnerText);
                    Debug.Log(Convert.FromBase64String(dataNode.InnerText).ToString());

					// Base64 text is decoded, inflated, then read as 4-byte little-endian ids.
					tiles = BytesToInts (ZlibInflate (Convert.FromBase64String (dataNode.InnerText)));
				} else if (compression == string.Empty) {
					tiles = BytesToInts (Convert.FromBase64String (dataNode.InnerText));
				} else {
                    Debug.Log("ok");
					return FormatErrorString;
				}
			} else if (encoding == string.Empty) {
				// Plain XML stores one tile element per cell, and each one must carry a gid
				// attribute.
				List<uint> chunks = new List<uint> ();
				XmlNodeList tileNodes = dataNode.SelectNodes ("tile");
                foreach (XmlNode tileNode in tileNodes) {
					chunks.Add (uint.Parse (tileNode.Attributes ["gid"].Value, NumberFormatInfo.InvariantInfo));
				}
				tiles = chunks.ToArray ();
			} else {
                Debug.Log("ok");
				return FormatErrorString;
			}

			if (tiles != null) {
				LayerProxy proxy = new LayerProxy ();
				proxy.name = name;
				proxy.tiles = tiles;
				// Add throws if two layers share a name.
				MapLayerDictionary.Add(name, proxy);
				layers.Add(proxy);
			} 
        }

        XmlNodeList objectGroupNodes = mapNode.SelectNodes("objectgroup");
        foreach (XmlNode groupNode in objectGroupNodes)
	    {
            var groupData = new ObjectGroupData();
			var name = groupNode.Attributes["name"].Value;
		    groupData.name = name;
            XmlNodeList objectsNodes = groupNode.SelectNodes("object");

            // A group named "tile" only builds collider paths in DrawnTile and is not stored, so
            // BuildMap can never spawn objects from it.
            if (name.Equals("tile"))
	        {
                this.DrawnTile(objectsNodes);
	        }
	        else
	        {
                foreach (XmlNode objectNode in objectsNodes)
                {
                    ObjectData objectData = new ObjectData();


                    // A missing name becomes the literal "name" and a missing type becomes the
                    // literal "type".
                    objectData.name = ReadStringAttribute(objectNode, "name", "name");
                    objectData.type = ReadStringAttribute(objectNode, "type", "type");
                    // Types that contain these markers are reduced to them, e.g. "ring_small_2"
                    // becomes "ring_small"; if both appear, ring_big is checked last and wins.
                    if (objectData.type.Contains("ring_small"))
                    {
                        objectData.type = "ring_small";
                    }
                    if (objectData.type.Contains("ring_big"))
                    {
                        objectData.type = "ring_big";
                    }
                    objectData.x = ReadIntAttribute(objectNode, "x");
                    objectData.y = ReadIntAttribute(objectNode, "y");
                    objectData.w = ReadIntAttribute(objectNode, "width");
                    objectData.h = ReadIntAttribute(objectNode, "height");
                    objectData.widthByCell = (int) (objectData.w/MapXSize);
                    objectData.heightByCell = (int) (objectData.h/MapYSize);

                    // Properties are kept as raw nodes and read later in BuildMap by object name.
                    var propertyNode = objectNode.SelectSingleNode("properties");
                    if (propertyNode != null)
                    {
                        var poNodes = propertyNode.SelectNodes("property");
                        objectData.propertyNodeList = poNodes;
                    }

                    groupData.objects.Add(objectData);

                    // SubWater fills its area with one copy per cell, one cell apart, starting at
                    // the original position. Example: widthByCell 2 and heightByCell 1 give copies
                    // at (x,y) and (x+MapXSize,y), so the first cell holds the original and a
                    // copy. A zero in either cell count adds no copies.
                    if (objectData.name == "SubWater")
                    {
                        var orix = objectData.x;
                        var oriy = objectData.y;
                        Debug.Log(objectData.widthByCell + "====" + objectData.heightByCell + "===" + objectData.x + "," + objectData.y);
                        for (int i = 0; i <= objectData.widthByCell; i++)
                        {
                            for (int j = 0; j <= objectData.heightByCell; j++)
                            {
                                if (i != 0 && j != 0)
                                {
                                    var copiedObj = new ObjectData(objectData);

                                    copiedObj.x = orix + (int)((i - 1) * MapXSize);
                                    copiedObj.y = oriy + (int)((j - 1) * MapYSize);

                                    groupData.objects.Add(copiedObj);
                                    Debug.Log("ADDDDDDDD");
                                }
                            }
                        }
                    }
                    objectData.ToString();
                }


                // Add throws if two object groups share a name.
                MapObjectDictionary.Add(name, groupData);
                objectGroups.Add(groupData);
            }
	    }

        // The rectangle's origin is its bottom-left corner. Example: height 20, tileheight 100,
        // mapScale 0.01 puts y 20 units below the anchor.
        this.mapRect = new Rect(this.startPosToRender.transform.position.x, this.startPosToRender.transform.position.y - (height * tileheight * mapScale), width*tilewidth*mapScale, height*tileheight*mapScale);
		return string.Empty;
    }

    /// <summary>
    /// Sets one path on TilePolygon for each object with a polyline, using the object's index in
    /// the group. pathCount covers every object, so an object with no polyline still takes a path
    /// index but gets no SetPath call.
    /// </summary>
    private void DrawnTile(XmlNodeList objectsNodes)
    {
        if (this.TilePolygon == null)
        {
            return;
        }
        
        this.TilePolygon.pathCount = objectsNodes.Count;

        var pathIndex = -1;

        foreach (XmlNode objectNode in objectsNodes)
        {
            pathIndex += 1;
            var inputObject = new ObjectData();
            int x = 0;
            int y = 0;
            inputObject.name = ReadStringAttribute(objectNode, "name", "name");
            inputObject.type = ReadStringAttribute(objectNode, "type", "type");
            inputObject.x = ReadIntAttribute(objectNode, "x");
            inputObject.y = ReadIntAttribute(objectNode, "y");
            inputObject.w = ReadIntAttribute(objectNode, "width");
            inputObject.h = ReadIntAttribute(objectNode, "height");
            // The object's origin is truncated to a whole cell, so x=50 with MapXSize 40 becomes
            // cell 1.
            x = (int) (inputObject.x/MapXSize);
            y = (int) (inputObject.y/MapYSize);

            var polyNode = objectNode.SelectSingleNode("polyline");
            if (polyNode != null)
	        {
                var poiStr = ReadStringAttribute(polyNode, "points", null);
                if (poiStr != null)
	            {
                    Debug.Log(poiStr);
                    // Points are "x,y" pairs separated by spaces, in pixels relative to the
                    // object's origin; int.Parse throws on decimal values.
                    var po = poiStr.Split(' ');
                    if (po.Length>0)
                    {
                        List<Vector2> pathPoints = new List<Vector2>();
                        for (int i = 0; i < po.Length; i++)
                        {
                            Debug.Log(po[i]);
                            var pp = po[i].Split(',');
                            // Each point becomes a cell coordinate (offset / MapXSize + origin
                            // cell), with y negated so that down in Tiled is down in the world.
                            // The result is scaled by PrefabXSize on both axes, then shifted to
                            // the top-left of cell 0. Example: cell 2 with point (40,0) and
                            // MapXSize 40 lands 3 cells right of the left edge.
                            pathPoints.Add(new Vector2(int.Parse(pp[0])/MapXSize + x,
                                -int.Parse(pp[1])/MapYSize - y)*PrefabXSize*mapScale + new Vector2(
                                this.startPosToRender.position.x - PrefabXSize*mapScale/2,
                                this.startPosToRender.position.y + PrefabYSize*mapScale/2));
                        }

                        this.TilePolygon.SetPath(pathIndex, pathPoints.ToArray());
                    }
	            }
	        }

            inputObject.ToString();
        }

    }
	
	/// <summary>
	/// Parses as float and then truncates, so "12.7" gives 12 and "-0.5" gives 0; a missing
	/// attribute returns -1.
	/// </summary>
	private static int ReadIntAttribute (XmlNode node, string attribute)
	{
		if (node.Attributes [attribute] != null)
			return (int)float.Parse (node.Attributes [attribute].Value, NumberFormatInfo.InvariantInfo);
		else
			return -1;
	}

	private static string ReadStringAttribute (XmlNode node, string attribute, string defValue)
	{
		XmlAttribute attrib = node.Attributes [attribute];
		return (attrib == null) ? defValue : attrib.Value;
	}

    /// <summary>
    /// Builds a zlib stream over a MemoryStream through reflection, writes the compressed bytes in,
    /// and returns what reached the MemoryStream.
    /// </summary>
    private byte[] ZlibInflate(byte[] data)
    {
        MemoryStream memStream;
        byte[] inflatedBytes;
        memStream = new MemoryStream();

        object zstream = Activator.CreateInstance(zlibType, new object[] { memStream });

        // InvokeMember with InvokeMethod calls the public method with the given name and argument
        // list.
        BindingFlags allMethods = BindingFlags.InvokeMethod;
        zlibType.InvokeMember("Write", allMethods, null, zstream, new object[] { data, 0, data.Length });
        inflatedBytes = memStream.ToArray();

        zlibType.InvokeMember("Close", allMethods, null, zstream, null);
        return inflatedBytes;
    }

    /// <summary>
    /// Packs each group of 4 bytes little-endian into one uint, e.g. 01 00 00 00 gives 1; up to 3
    /// trailing bytes are dropped.
    /// </summary>
    private uint[] BytesToInts(byte[] bytes)
    {
        uint[] ints = new uint[bytes.Length / 4];
        int i = 0, j = 0;
        while (i < ints.Length)
        {
            ints[i] = (uint)(bytes[j] | bytes[j + 1] << 8 | bytes[j + 2] << 16 | bytes[j + 3] << 24);
            ++i;
            j += 4;
        }
        return ints;
	}

    /// <summary>
    /// Two passes: object groups are spawned through MapObjectBuildings and configured by object
    /// name, then tile layers are spawned through MapLayerBuildings.
    /// </summary>
    public void BuildMap()
    {
        // Declared once for the whole method, so a branch that doesn't assign it keeps the value
        // left by an earlier object or pass.
        GameObject objectLoadTemp = null;
        foreach (var mapBuild in MapObjectBuildings)
        {
            ObjectGroupData ogData = null;
            this.MapObjectDictionary.TryGetValue(mapBuild.layerName, out ogData);
            if (ogData != null)
            {
                var parentObject = new GameObject(mapBuild.layerName);
                parentObject.transform.parent = this.startPosToRender;

                // The prefab map keys are the objectName of each perObject entry and of its nested
                // perObjectType entries; a duplicate key makes Add throw.
                if (mapBuild.perObject.Length > 0)
                {
                    this.MapPrefabDictionary.Clear();
                    foreach (tmxMapBuildingPerObject perobject in mapBuild.perObject)
                    {
                        this.MapPrefabDictionary.Add(perobject.objectName, perobject.prefab);
                        if (perobject.perObjectType.Length > 0)
                        {
                            foreach (tmxMapBuildingPerObject pertype in perobject.perObjectType)
                            {
                                this.MapPrefabDictionary.Add(pertype.objectName, pertype.prefab);
                            }
                        }
                    }
                }

                    // With no perObject entries, every object gets the config's default prefab;
                    // with entries and LoadDefaultObject set, only StartPoint does.
                    if (mapBuild.perObject.Length <= 0 || (mapBuild.perObject.Length > 0 && mapBuild.LoadDefaultObject))
	                {
                        foreach (var od in ogData.objects)
                        {
                            if (od.name != "StartPoint" && mapBuild.perObject.Length > 0)
                            {
                                continue;
                            }

                            // Integer division turns pixels into a cell index, e.g. x=120 with
                            // MapXSize 40 gives column 3.
                            objectLoadTemp = SpawnObjectInMap(mapBuild.prefab, od.x / (int)this.MapXSize,
            od.y / (int)this.MapYSize, parentObject.transform);
                            if (objectLoadTemp != null)
                            {
                                objectLoadTemp.name = od.name + " size " + od.widthByCell + "-" + od.heightByCell;
                            }
                            // The start point moves the main character there and places the camera
                            // 10 units behind it on z.
                            if (objectLoadTemp != null && od.name == "StartPoint")
                            {
                                Debug.Log("Start Point= " + objectLoadTemp.transform.position);
                                GamePlayManager.Instance.mainChar.transform.position = objectLoadTemp.transform.position;
                                Camera.main.transform.position = (GamePlayManager.Instance.mainChar.transform.position +
                                                                  new Vector3(0, 0, -10));
                            }
                        }
	                }

	            
	            {
                    // The lookup tries the object's type first and falls back to its name, so a
                    // type entry overrides a name entry.
                    foreach (var od in ogData.objects)
                    {
                        GameObject prefab = null;
                        if (mapBuild.perObject.Length > 0)
                        {
                            if (od.type != null)
                            {
                                this.MapPrefabDictionary.TryGetValue(od.type, out prefab);
                            }
                            if (prefab == null)
                            {
                                this.MapPrefabDictionary.TryGetValue(od.name, out prefab);
                            }

                            if (prefab != null)
                            {
                                objectLoadTemp = SpawnObjectInMap(prefab, od.x / (int)this.MapXSize,
                                    od.y / (int)this.MapYSize, parentObject.transform);

                                if (objectLoadTemp != null)
                                {
                                    objectLoadTemp.name = od.name + " size " + od.widthByCell + "-" + od.heightByCell;
                                }
                            }
                            else if (od.name != "StartPoint")
                            {
                                // No prefab: nothing is spawned, turned or counted (StartPoint's comes from the default prefab).
                                objectLoadTemp = null;
                            }
                        }


                        // Post-spawn setup keyed by object name; it runs only when the config has
                        // perObject entries.
                        if (objectLoadTemp != null && mapBuild.perObject.Length > 0)
                        {
                            if (od.name == "StartPoint")
                            {
                                // Every property overwrites pSize whatever its name, so the last
                                // property's value decides; only the exact value "big" selects
                                // BIG.
                                string pSize = "small";
                                if (od.propertyNodeList != null)
                                {
                                    foreach (XmlNode pNode in od.propertyNodeList)
                                    {
                                        pSize = ReadStringAttribute(pNode, "value", "small");
                                    }
                                }

                                if (pSize.Equals("big"))
                                {
                                    GamePlayManager.Instance.playerStartSize = PlayerSize.BIG;
                                }
                                else
                                {
                                    GamePlayManager.Instance.playerStartSize = PlayerSize.SMALL;
                                }

                                Debug.Log("SIZE=" + pSize);
                            }

                            if (od.name == "DThorn")
                            {
                                Debug.Log("====DThorn====");
                                Debug.Log("W=" + od.w + ",H=" + od.h);
                                Debug.Log(od.widthByCell + "-" + od.heightByCell);
                                Debug.Log(od.x + "-" + od.y);
                                // DThorn reads "direction" as text and "start" as a float delay; a
                                // non-numeric start value makes float.Parse throw.
                                string ddirection = string.Empty;
                                float ddelay = 0;
                                if (od.propertyNodeList != null)
                                {
                                    foreach (XmlNode pNode in od.propertyNodeList)
                                    {
                                        var pName = ReadStringAttribute(pNode, "name", "name");
                                        var pValue = ReadStringAttribute(pNode, "value", "0");
                                        if (pName == "direction")
                                        {
                                            ddirection = pValue;
                                        }
                                        if (pName == "start")
                                        {
                                            ddelay = float.Parse(pValue, NumberFormatInfo.InvariantInfo);
                                        }
                                    }
                                }

                                // The collider is resized to the object's cell span, e.g.
                                // widthByCell 3 with PrefabXSize 100 and mapScale 0.01 is 3 units
                                // wide.
                                objectLoadTemp.GetComponent<BoxCollider2D>().offset = Vector2.zero;

                                objectLoadTemp.GetComponent<BoxCollider2D>().size =
                                    new Vector2(od.widthByCell * PrefabXSize, od.heightByCell * PrefabYSize) * mapScale;

                                var dtSize = objectLoadTemp.GetComponent<BoxCollider2D>().size;
                                // Shifts right by half the collider width and down by half its
                                // height, then left by half a cell. With 3 one-unit cells the net
                                // x shift is +1.5 − 0.5 = +1.
                                objectLoadTemp.transform.position -= new Vector3(-dtSize.x/2, dtSize.y/2, 0);

                                objectLoadTemp.transform.position -= new Vector3(this.PrefabXSize*mapScale/2, 0, 0);
                                
                                // The prefab needs both a BoxCollider2D and an ItemMap_DThornRay,
                                // or these calls fail.
                                objectLoadTemp.GetComponent<ItemMap_DThornRay>().Ini(ddirection, ddelay);
                            }

                            // Only "w", "s" and "e" rotate the object; any other direction, or
                            // none, leaves it unrotated.
                            if (od.name == "Thorn" || od.name == "Pumper" || od.name == "Deflater" || od.name == "JumpPower" || od.name == "GravityPower")
                            {
                                if (od.propertyNodeList != null)
                                {
                                    foreach (XmlNode pNode in od.propertyNodeList)
                                    {
                                        var pName = ReadStringAttribute(pNode, "name", "name");
                                        var pValue = ReadStringAttribute(pNode, "value", "small");
                                        if (pName == "direction")
                                        {
                                            if (pValue == "w")
                                            {
                                                this.MapObjectRotation(objectLoadTemp, new Vector3(0, 0, 90));
                                            }

                                            if (pValue == "s")
                                            {
                                                this.MapObjectRotation(objectLoadTemp, new Vector3(0, 0, 180));
                                            }

                                            if (pValue == "e")
                                            {
                                                this.MapObjectRotation(objectLoadTemp, new Vector3(0, 0, -90));
                                            }

                                        }
                                    }
                                }
                            }

                            // A Ring wider than it is tall is rotated 90° and moved by half a cell
                            // on both axes. Every spawned Ring increments RingNumber.
                            if (od.name == "Ring")
                            {
                                if (od.widthByCell > od.heightByCell)
                                {
                                    objectLoadTemp.transform.rotation =
                                        Quaternion.Euler(new Vector3(0, 0, 90));
                                    objectLoadTemp.transform.position = objectLoadTemp.transform.position -
                                                                (new Vector3(this.PrefabXSize / 2, this.PrefabXSize / 2, 0) *
                                                                 mapScale);
                                }

                                GamePlayManager.Instance.RingNumber++;
                            }

                        }

                        
	                }
	            }
            }
        }

        // Each non-zero tile spawns the layer prefab; index i maps to row i/width and column
        // i%width, e.g. width 30 and i=65 give row 2, column 5.
        foreach (var mapBuild in MapLayerBuildings)
        {
            LayerProxy proxy = null;
            this.MapLayerDictionary.TryGetValue(mapBuild.layerName, out proxy);

            if (proxy != null)
            {
                var parentObject = new GameObject(mapBuild.layerName);
                parentObject.transform.parent = this.startPosToRender;

                for (int i = 0; i < proxy.tiles.Length; i++)
                {
                    if (proxy.tiles[i] != 0)
                    {
                        int r = i/width;
                        int c = i%width;

                        // Same placement as SpawnObjectInMap, with the column as x and the row as
                        // y.
                        var ob = Instantiate(mapBuild.prefab, -new Vector3(-(c)*PrefabXSize, (r)*PrefabYSize, 0)*mapScale + startPosToRender.position + new Vector3(0, PrefabYSize/2, 0)*mapScale, Quaternion.identity);
                        ob.transform.parent = parentObject.transform;
                    }
                }
            }
        }
    }

    /// <summary>
    /// Despite the names, r is the column (x) and c is the row (y). Example: r=3, c=2, cell size
    /// 100, scale 0.01 gives the anchor plus (3, −1.5), which includes the half-cell upward shift.
    /// </summary>
    public GameObject SpawnObjectInMap(GameObject prefab, int r, int c, Transform parent = null)
    {
        var ob = Instantiate(prefab, -new Vector3(-(r) * PrefabXSize, (c) * PrefabYSize, 0) * mapScale + this.startPosToRender.position + new Vector3(0, this.PrefabYSize / 2, 0) * mapScale, Quaternion.identity);
        if (parent !=null)
        {
            ob.transform.parent = parent;
        }

        return ob;
    }

    /// <summary>
    /// Same grid formula as SpawnObjectInMap but without the half-cell upward shift.
    /// </summary>
    public Vector3 GetPosByMapGrid(int r, int c)
    {
        var spawnGrid = -new Vector3(-(r) * PrefabXSize, (c) * PrefabYSize, 0) * mapScale + this.startPosToRender.position;
        return spawnGrid;
    }

    /// <summary>
    /// Uses each object's own w and h as the cell size and subtracts one row. A zero w or h throws
    /// a DivideByZeroException, and an unknown group name returns an empty list.
    /// </summary>
    public List<Vector3> getTransformByObjectName(string name)
    {
        var objList = new List<Vector3>();
        ObjectGroupData ogd = null;
        this.MapObjectDictionary.TryGetValue(name, out ogd);
        if (ogd != null)
        {
            foreach (var od in ogd.objects)
            {
                objList.Add(this.GetPosByMapGrid(od.x / od.w, od.y / (od.h) - 1));
            }
        }

        return objList;
    }

    /// <summary>
    /// Finds a direct child of the anchor by name, which matches the group objects BuildMap creates
    /// from layerName; returns null if there is none.
    /// </summary>
    public Transform getAllLayer(string name)
    {
        return this.startPosToRender.FindChild(name);
    }

    /// <summary>
    /// Only these three exact angles have an effect: 90 shifts half a cell left and down, 180 a
    /// full cell down, −90 half a cell right and down. All offsets use PrefabXSize on both axes.
    /// </summary>
    public void MapObjectRotation(GameObject objectLoadTemp, Vector3 rotation)
    {
        if (rotation == new Vector3(0, 0, 90))
        {
            objectLoadTemp.transform.rotation =
                        Quaternion.Euler(new Vector3(0, 0, 90));
            objectLoadTemp.transform.position = objectLoadTemp.transform.position -
                                        (new Vector3(this.PrefabXSize / 2, this.PrefabXSize / 2, 0) *
                                         mapScale);
            return;
        }

        if (rotation == new Vector3(0, 0, 180))
        {
            objectLoadTemp.transform.rotation =
                        Quaternion.Euler(new Vector3(0, 0, 180));
            objectLoadTemp.transform.position = objectLoadTemp.transform.position -
                                        (new Vector3(0, this.PrefabXSize, 0) *
                                         mapScale);
            return;
        }

        if (rotation == new Vector3(0, 0, -90))
        {
            objectLoadTemp.transform.rotation =
                        Quaternion.Euler(new Vector3(0, 0, -90));
            objectLoadTemp.transform.position = objectLoadTemp.transform.position -
                                        (new Vector3(-this.PrefabXSize / 2, this.PrefabXSize / 2, 0) *
                                         mapScale);
            return;
        }
    }
}
