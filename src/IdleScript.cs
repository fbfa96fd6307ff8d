/*
 * Holds the editable 50×50 map grid and turns it into scene objects, floor tiles on a checkerboard
 * plus wall blocks. It saves and loads the grid as text files under ./Maps, and keeps the Settings
 * panel, the map name fields and the map list in step with it. Start allocates the grids and then
 * calls NewMap, which goes through LoadMap; each load clears the old objects with EraseMap before
 * DrawMap rebuilds them. SaveMap hides the obstacles and sight markers, saves a thumbnail, and
 * updates the list button when the name or ID changed.
 */
using UnityEngine;
using System;  // for Serializable attribute AND File Manipulation
using TMPro;
using System.IO;
using static UnityEngine.UI.Image;

[Serializable]
public class IdleScript : MonoBehaviour
{
    // It's the code for settings and serialization ------------------------ 
    public GameObject GroundTile1;
    /// <summary>
    /// DrawMap uses GroundTile1 where i + j is even and GroundTile2 where it is odd.
    /// </summary>
    public GameObject GroundTile2;
    public GameObject WholeTile;
    public GameObject WallTile;

    public GameObject MapRef;

    public Settings SettingsRef;

    public bool EditMod;
    /// <summary>
    /// Indexed [x, z]. In the shown code 0 is a hidden tile, 1 a visible floor and 4 a wall.
    /// </summary>
    public float[,] Map;
    /// <summary>
    /// One NoLDV marker or null per cell, filled in by Cursors.DrawLDVMap.
    /// </summary>
    public GameObject[,] VisionMap;

    public int MapID;
    /// <summary>
    /// Copied into MapID for a new map or a save as copy.
    /// </summary>
    public int NewMapID;
    public string MapName;
    /// <summary>
    /// Relative to ./Maps and built as MapName + MapID + ".txt".
    /// </summary>
    public string MapPath;
    public string ImagePath;

    public LoadMapButton ButtonRef;
    public int MapSize;

    // Let's take position of the last drew mesh
    public int[] LastDraw;
    /// <summary>
    /// Time.time of the last tile edit, which Cursors uses to limit drag edits to one per tile
    /// every 0.4 s.
    /// </summary>
    public float LastDrawTimming;
    /// <summary>
    /// Set to 1 after a paint and 0 after an erase.
    /// </summary>
    public int LastDrawType;

    public bool Saved;

    /// <summary>
    /// The arrays must exist before NewMap, because LoadMap writes into Map.
    /// </summary>
    void Start()
    {
        MapRef = gameObject;
        SettingsRef = GameObject.Find("Settings").GetComponent<Settings>();
        Map = new float[50, 50];
        LastDraw = new int[2];
        VisionMap = new GameObject[50, 50];

        NewMap();
    }

    public void NewMap()
    {
        // Loading the default file overwrites the ID, name and size, so they are reset just after.
        LoadMap("Default/Default0.txt");
        MapName = "New Map";
        MapSize = 45;

        GameObject.Find("Map Name").GetComponent<TextMeshProUGUI>().SetText("New Map");  
        GameObject.Find("Settings").transform.Find("MapName").transform.Find("Placeholder").GetComponent<TextMeshProUGUI>().SetText("New Map");
        GameObject.Find("Settings").transform.Find("MapName").GetComponent<TMP_InputField>().text = "New Map";

        SettingsRef.MapName = "New Map";
        SettingsRef.SetMapSize(45);

        GameObject.Find("MapScroll2").GetComponent<MapsGestion>().NewMapID = NewMapID;

        MapID = NewMapID;

        // No list button yet, so the first save takes the changed-name path and adds one.
        ButtonRef = null;
        SettingsRef.SetEditMod(true);
    }

    /// <summary>
    /// Marks a centered rectangle as floor. Example: sizeX 30 gives margin (50 - 30) / 2 = 10 and
    /// columns 10 to 39. An odd 31 gives margin 9 and 32 columns.
    /// </summary>
    public void CreateEmptyMap(int sizeX, int sizeY, int scropX, int scropY)
    {
        for (int i = 0; i < 50; i++)
        {
            for (int j = 0; j < 50; j++)
            {
                if (i >= ((50 - sizeX) / 2) && i < 50 - ((50 - sizeX) / 2) && j >= ((50 - sizeY) / 2) && j < 50 - ((50 - sizeY) / 2))
                {
                    Map[i, j] = 1;
                }
                else
                {
                    Map[i, j] = 0;
                }
            }
        }

        MapSize = Mathf.Max(sizeX, sizeY);
        SettingsRef.SetMapSize(MapSize);

        // Old tiles are removed before the new grid is drawn over them.
        EraseMap();
        DrawMap();
    }

    /// <summary>
    /// Every cell gets a tile. Hidden cells only have their renderer turned off, so they can still
    /// receive mouse events and be painted.
    /// </summary>
    public void DrawMap()
    {
        for (int i = 0; i < 50; i++)
        {
            for (int j = 0; j < 50; j++)
            {
                GameObject newTile;
                if ((i + j) % 2 == 0)
                {
                    newTile = Instantiate(GroundTile1, new Vector3(i, 0, j), Quaternion.identity, MapRef.transform);
                }
                else
                {
                    newTile = Instantiate(GroundTile2, new Vector3(i, 0, j), Quaternion.identity, MapRef.transform);
                }

                // We'll draw the wall here
                if (Map[i, j] == 0)
                {
                    newTile.GetComponent<MeshRenderer>().enabled = false;
                }
                else if (Map[i, j] == 4)
                {
                    Instantiate(WallTile, new Vector3(i - 0.001f, 0.24f, j - 0.001f), Quaternion.identity, MapRef.transform);
                }
                // Names follow the pattern "Tile" + x + ";" + z.
                newTile.gameObject.name = "Tile" + i + ";" + j;
            }
        }

        // Vignnette anim
        Camera.main.GetComponent<zoom>().LoadAnim(MapSize);
    }

    public void EraseMap()
    {
        // The count is read once. Destroy is deferred to the end of the frame, so GetChild(i)
        // stays valid during the loop.
        int childCount = transform.childCount;
        for (int i = 0; i < childCount; i++)
        {
            // Children tagged Wall are removed through WallCursor and all the others through
            // Cursors, so each must carry that component.
            if (transform.GetChild(i).tag == "Wall")
            {
                transform.GetChild(i).GetComponent<WallCursor>().Destroy();
            }
            else
            {
                transform.GetChild(i).GetComponent<Cursors>().Destroy();
            }
        }

        if (GameObject.Find("Cursor(Clone)") != null) Destroy(GameObject.Find("Cursor(Clone)"));
        if (GameObject.Find("TargetPrefab(Clone)") != null) Destroy(GameObject.Find("TargetPrefab(Clone)"));

        Transform ldvMap = GameObject.Find("LDVMap").transform;
        childCount = ldvMap.childCount;
        for (int i = 0; i < childCount; i++)
        {
            Destroy(ldvMap.GetChild(i).gameObject);
        }

        Transform Obstacles = GameObject.Find("Obstacles").transform;
        childCount = Obstacles.childCount;
        for (int i = 0; i < childCount; i++)
        {
            Destroy(Obstacles.GetChild(i).gameObject);
        }
    }

    /// <summary>
    /// true shows every stored obstacle and false hides them.
    /// </summary>
    public void DisableObstacles(bool state)
    {
        for (int i = 0; i < 50; i++)
        {
            for (int j = 0; j < 50; j++)
            {
                GameObject[,] Obstacles = GameObject.Find("Obstacles").GetComponent<obstacles>().Obstacles;
                if (state && Obstacles[i, j] != null)
                {
                    Obstacles[i, j].SetActive(true);
                }
                else if (Obstacles[i, j] != null)
                {
                    Obstacles[i, j].SetActive(false);
                }
            }
        }
    }

    public void EraseLDVMap()
    {
        if (GameObject.Find("Cursor(Clone)") != null) Destroy(GameObject.Find("Cursor(Clone)"));
        if (GameObject.Find("TargetPrefab(Clone)") != null) Destroy(GameObject.Find("TargetPrefab(Clone)"));

        Transform ldvMap = GameObject.Find("LDVMap").transform;
        int childCount = ldvMap.childCount;
        for (int i = 0; i < childCount; i++)
        {
            Destroy(ldvMap.GetChild(i).gameObject);
        }
    }

    // It's the code for saving the map --------------------------
    public void SaveMap()
    {
        Saved = true;
        // If it's a copy : I apply new MapID elsewhere it's the same path
        if (SettingsRef.saveAsCopy)
        {
            MapID = NewMapID;
            ButtonRef = null;
        }

        // Obstacles and sight markers are hidden before the thumbnail is captured below.
        DisableObstacles(false);

        MapName = SettingsRef.MapName;

        EraseLDVMap();

        // We save Miniatures here
        Camera.main.GetComponent<Screenshot>().saveMapMinia();

        // When the name or ID differs from the stored file name, the old file, thumbnail and
        // button are replaced. Example: "Arena3.txt" renamed to Dune becomes "Dune3.txt".
        if (MapPath != MapName + MapID + ".txt")
        {
            HandleChangedName();
            Debug.Log(MapPath + "!=./Maps/" + MapName + MapID + ".txt");
        }
        
        MapPath = MapName + MapID + ".txt";
        ImagePath = MapName + MapID + ".png";

        MapSize = SettingsRef.SetMapSizeToReal();

        // Format: the ID, the name and the size on their own lines, then two lines per cell. The
        // embedded NewLine splits "i j " from the value; for example cell (2,7) holding 4 writes
        // "2 7 " and then "4".
        using (StreamWriter sw = new StreamWriter("./Maps/" + MapPath))
        {
            sw.WriteLine(MapID);
            sw.WriteLine(MapName);
            sw.WriteLine(MapSize);
            for (int i = 0; i < 50; i++)
            {
                for (int j = 0; j < 50; j++)
                {
                    sw.WriteLine(i + " " + j + " " + Environment.NewLine + Map[i, j]);
                }
            }
        }

        // We set the new button
        if (ButtonRef != null)
        {
            // Refreshes the existing button's image from the thumbnail just saved.
            StartCoroutine(GameObject.Find("MapScroll2").GetComponent<MapsGestion>().GetImage(ButtonRef));
        }

        Debug.Log("Mape " + MapName + " saved !");
    }

    /// <summary>
    /// After the three header lines, even lines give a cell's coordinates and odd lines give its
    /// value. A value that fails to parse stores 0, and cells missing from the file keep their old
    /// values.
    /// </summary>
    public void LoadMap(string FileName)
    {
        int currentLine = 0;
        int nbLine = 0;
        int xTemp = 0;
        int yTemp = 0;

        string line;
        using (StreamReader sr = new StreamReader("./Maps/" + FileName))
        {
            int.TryParse(sr.ReadLine(), out MapID);
            MapName = sr.ReadLine();
            int.TryParse(sr.ReadLine(), out MapSize);
            // The path is rebuilt from the header, not from FileName, and SaveMap later compares
            // against it.
            MapPath = MapName + MapID + ".txt";
            ImagePath = MapName + MapID + ".png";

            while ((line = sr.ReadLine()) != null)
            {
                if (currentLine % 2 == 0) // then it's an x, y situation
                {
                    string[] args = line.Split(' ');
                    int.TryParse(args[0], out xTemp);
                    int.TryParse(args[1], out yTemp);
                }
                else // So it's an int situation
                {
                    float.TryParse(line, out Map[xTemp, yTemp]);
                }
                currentLine++; 
            }
        }

        GameObject.Find("Map Name").GetComponent<TextMeshProUGUI>().SetText(MapName);
        GameObject.Find("Settings").transform.Find("MapName").transform.Find("Placeholder").GetComponent<TextMeshProUGUI>().SetText(MapName);
        GameObject.Find("Settings").transform.Find("MapName").GetComponent<TMP_InputField>().text = MapName;

        EraseMap();
        DrawMap();

        SettingsRef.MapName = MapName;
        SettingsRef.SetMapSize(MapSize);
        // A loaded map starts with no Settings button; LoadMapButton sets IdleScript.ButtonRef
        // after calling this.
        SettingsRef.ButtonRef = null;

        Debug.Log("Mape " + MapName + " loaded !");
    }

    /// <summary>
    /// Removes the map file and its thumbnail if they exist, then destroys the button's parent,
    /// which is its entry in the list.
    /// </summary>
    public void DeleteMap(LoadMapButton Button)
    {
        if (File.Exists("./Maps/" + Button.MapPath))
        {
            File.Delete("./Maps/" + Button.MapPath);
        }

        if (File.Exists("./Maps/Miniatures/" + Button.ImagePath))
        {
            File.Delete("./Maps/Miniatures/" + Button.ImagePath);
        }

        if (Button.gameObject)
        {
            Destroy(Button.transform.parent.gameObject);
        }

        ButtonRef = null;
    }

    public void DeleteThisMap()
    {
        if (ButtonRef != null)
        {
            DeleteMap(ButtonRef);
        }

        GameObject.Find("Menu").GetComponent<Animator>().SetTrigger("ShowMenu");
    }

    public void HandleChangedName()
    {
        // If the button exist : we change name also on File Path and Miniture Path
        if (ButtonRef != null)
        {
            // Deleting the old entry also removes its files, so the renamed map is not listed
            // twice.
            DeleteMap(ButtonRef);
        }

        // we add a new map on the scroolView
        StartCoroutine(GameObject.Find("MapScroll2").GetComponent<MapsGestion>().AddMapButton(MapID, MapName));
    }
}
