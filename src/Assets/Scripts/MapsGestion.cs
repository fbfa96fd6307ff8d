/*
 * Builds the map selection list from the .txt files in ./Maps/. Start reads an ID and a name from
 * the first two lines of each file and runs AddMapButton for it. AddMapButton places a button
 * under MapContainer and starts GetImage to load the matching PNG thumbnail. NewMapID ends one
 * above the highest ID read and is handed to the IdleScript on Map. Search filters the buttons by
 * their shown name.
 */
using System.Collections;
using System.Collections.Generic;
using System.IO;
using UnityEngine;
using UnityEngine.UI;
using TMPro;

public class MapsGestion : MonoBehaviour
{
    public GameObject MapButtonPrefab;
    /// <summary>
    /// Next free map ID. It starts at 1 and AddMapButton raises it, e.g. files with IDs 3 and 7
    /// leave 8.
    /// </summary>
    public int NewMapID;
    private Transform MapContainer;
    // Start is called before the first frame update
    void Start()
    {
        NewMapID = 1;
        MapContainer = GameObject.Find("Categorie1").transform.Find("Maps");
        DirectoryInfo mapsDir = new DirectoryInfo("./Maps/");

        // A missing folder is created, and Start returns before the IdleScript on Map gets
        // NewMapID.
        if (!mapsDir.Exists)
        {
            mapsDir.Create();
            return;
        }

        foreach (var mapPath in Directory.GetFiles("./Maps/"))
        {
            FileInfo info = new FileInfo(mapPath);
            if (Path.GetExtension(mapPath) != ".txt" || info.Length > 60000)
            {
                continue;
            }
            using (StreamReader file = new StreamReader(mapPath))
            {
                // A non-numeric first line leaves mapID at 0.
                int.TryParse(file.ReadLine(), out int mapID);
                string mapName = file.ReadLine();
                file.ReadLine();

                // StartCoroutine runs AddMapButton at once up to its yield. So NewMapID is already
                // raised when the loop ends and the IdleScript is updated below.
                StartCoroutine(AddMapButton(mapID, mapName));
            }
        }
        GameObject.Find("Map").GetComponent<IdleScript>().MapID = NewMapID;
        GameObject.Find("Map").GetComponent<IdleScript>().NewMapID = NewMapID;

    }

    public IEnumerator AddMapButton(int MapID, string MapName)
    {
        GameObject instance = Instantiate(MapButtonPrefab, Vector3.zero, Quaternion.identity, MapContainer);
        LoadMapButton script = instance.transform.GetChild(0).GetComponent<LoadMapButton>();

        //pour uiscale
        script.transform.parent.transform.localPosition = Vector3.zero;

        script.MapID = MapID;
        script.MapName = MapName;
        // File names join name and ID, e.g. "Forest" and 3 give Forest3.txt and Forest3.png.
        // Screenshot writes thumbnails under that same name.
        script.MapPath = script.MapName + script.MapID + ".txt";
        script.ImagePath = script.MapName + script.MapID + ".png";

        if ((script.MapID + 1) > NewMapID)
        {
            NewMapID = script.MapID + 1;
            GameObject.Find("Map").GetComponent<IdleScript>().NewMapID = NewMapID;
        }

        script.transform.Find("Panel").Find("Name").GetComponent<TextMeshProUGUI>().SetText(script.MapName);

        StartCoroutine(GetImage(script));
        script.gameObject.name = script.MapPath;
        // While Saved is set, every new button overwrites ButtonRef, so the last one built is
        // kept.
        if (GameObject.Find("Map").GetComponent<IdleScript>().Saved)
        {
            GameObject.Find("Map").GetComponent<IdleScript>().ButtonRef = script;
        }
        yield return null;
    }

    public IEnumerator GetImage(LoadMapButton MapButton)
    {
        if (GameObject.Find("Map").GetComponent<IdleScript>().Saved)
        {
            for (int i = 0; i < 50; i++)
            {
                yield return null;
            }

        }
        string ImagePath = System.IO.Path.GetFullPath(".") + "/Maps/Miniatures/" + MapButton.ImagePath;
        WWW www = new WWW("file:///" + ImagePath);
        while (!www.isDone)
        {
            yield return null;
        }
        MapButton.transform.GetChild(0).GetChild(0).GetComponent<RawImage>().texture = www.texture;
        Debug.Log("Obectacles");
    }
    public void ShearchMap(string inputValue)
    {
        Search(inputValue);

    }

    private void Search(string inputValue)
    {
        GameObject[] mapButtons = GameObject.FindGameObjectsWithTag("MapButton");
        foreach (var mapButton in mapButtons)
        {
            // Case-insensitive substring match; an empty query matches every name.
            if (!mapButton.transform.GetChild(0).GetChild(0).transform.Find("Name").GetComponent<TextMeshProUGUI>().text.ToLower().Contains(inputValue.ToLower())) //vu que l'enfant est le panel
            {
                mapButton.transform.GetChild(0).gameObject.SetActive(false);
                // Hidden buttons also leave the layout, so they leave no gap in the list.
                mapButton.GetComponent<LayoutElement>().ignoreLayout = true;
            }
            else
            {
                mapButton.transform.GetChild(0).gameObject.SetActive(true);
                mapButton.GetComponent<LayoutElement>().ignoreLayout = false;
            }
        }
    }
}
