using System;
using System.IO;
using System.Diagnostics;
using Debug = UnityEngine.Debug;
using UnityEngine;

/// <summary>
/// Builds a preview of a saved map, read from the file named by the parent's MapFunctions.
/// </summary>
public class buildMiniMap : MonoBehaviour
{
    public float[,] Map;
    public GameObject GroundTile1;
    public GameObject GroundTile2;
    public GameObject WholeTile;
    public GameObject WallTile;
    string MapURL;

    private void Start()
    {
        MapURL = transform.parent.GetComponent<MapFunctions>().FileName;
        LoadMap();
    }

    private void Update()
    {

    }

    public void LoadMap() //Load depuis le fichier au lieu de actMap
    {
        Map = new float[50, 50];
        int lineNumber = 0;
        int x = 0, z = 0;
        string line = "";
        using (StreamReader map = new StreamReader("./Maps/" + MapURL + ".txt"))
        {
            map.ReadLine(); map.ReadLine(); map.ReadLine(); // id, name, size
            // After the header, lines come in pairs: an "x z" coordinate line, then a value line.
            while ((line = map.ReadLine()) != null)
            {
                if (lineNumber % 2 == 0)
                {
                    string[] coordinate = line.Split(' ');
                    // A coordinate that fails to parse becomes 0. A line without a space throws on
                    // coordinate[1].
                    int.TryParse(coordinate[0], out x);
                    int.TryParse(coordinate[1], out z);
                }
                else
                {
                    // A value that fails to parse stores 0 in the cell. Coordinates outside 0 to
                    // 49 throw.
                    float.TryParse(line, out Map[x, z]);
                }
                lineNumber++;
            }
        }
        DrawMap();
    }

    public void DrawMap()
    {
        GameObject newTile;
        // Only indices 11 to 29 on each axis are drawn, a 19x19 area.
        for (int x = 11; x < 30; x++)
        {
            for (int z = 11; z < 30; z++)
            {
                // Checkerboard: the two ground prefabs alternate by the parity of x + z.
                if (((x + z) % 2) == 0)
                {
                    newTile = Instantiate(GroundTile1, new Vector3(x, 0, z), Quaternion.identity, transform);
                }
                else
                {
                    newTile = Instantiate(GroundTile2, new Vector3(x, 0, z), Quaternion.identity, transform);
                }
                newTile.transform.localPosition = new Vector3(x, 0.14f, z);
                // A value of 0 hides the ground tile. A value of 4 adds a wall on top of the
                // ground tile.
                if (Map[x, z] == 0)
                {
                    newTile.GetComponent<MeshRenderer>().enabled = false;
                }
                else if (Map[x, z] == 4) //mur
                {
                    // The ground tile keeps layer 8 even though newTile is reassigned to the wall
                    // below.
                    newTile.layer = 8;
                    newTile = Instantiate(WallTile, new Vector3(x - 0.01f, 0.14f, z - 0.01f), Quaternion.identity, transform);
                }
                newTile.transform.localPosition = new Vector3(x, 0.14f, z);
                newTile.layer = 8;
            }
        }
    }
}
