/*
 * Holds the editor's settings and keeps the map size slider, the size text field and the grid in
 * IdleScript.Map in step. ResizeMap and SetMapSizeToReal walk that 50 by 50 grid the same way,
 * ring r from the edge inward. Each ring covers the i = r row, the k = 49 - r column, the i = 49 -
 * r row and then the k = r column. On ring r, boundary is 50 - 2r for the first two sides and 49 -
 * 2r for the last two. The UI handlers clamp sizes to 8..50 before resizing.
 */
using UnityEngine;
using UnityEngine.UI;
using TMPro;

public class Settings : MonoBehaviour
{
    public IdleScript MapRef;
    public LoadMapButton ButtonRef;
    public bool EditMod { get; set; }
    public bool DropForBuild { get; set; }
    public bool SmartMouse { get; set; } //shift
    public bool LayerObstacle { get; set; }
    public bool LayerStartTiles { get; set; }
    public bool Shadows { get; set; }
    public string MapName { get; set; }
    public int MapSize { get; set; }
    public string[] Categories { get; set; }
    public bool saveAsCopy { get; set; }

    // Start is called before the first frame update
    void Start()
    {
        // Defaults used until the UI changes them. MapName also prefixes the thumbnail names
        // Screenshot writes.
        EditMod = true;
        DropForBuild = true;
        SmartMouse = false;
        saveAsCopy = false;
        MapName = "New Map";
        MapSize = 20;
    }

    // Update is called once per frame
    void Update()
    {

    }

    /////////////////////////////////////////////////////////
    ////////////////////////TOOLS////////////////////////////
    /////////////////////////////////////////////////////////

    public void SetEditMod(bool state)
    {
        if (state)
        {
            EditMod = true;
            GameObject.Find("Map").GetComponent<IdleScript>().EraseLDVMap();
            GameObject.Find("EditorModCheckbox").GetComponent<Toggle>().isOn = true;
            MapRef.DisableObstacles(false);
        }
        else
        {
            GameObject.Find("EditorModCheckbox").GetComponent<Toggle>().isOn = false;
            MapRef.DisableObstacles(true);
            EditMod = false;
        }
    }

    /// <summary>
    /// Hides tiles outside a centered square of WantedSize cells (value 0, renderer off) and shows
    /// those inside (value 1, renderer on). Each side is shown only when its boundary is not above
    /// WantedSize. So 20 hides rings 0 to 14 and leaves indices 15..34, while 21 also keeps the i =
    /// 35 row and the k = 14 column of ring 14.
    /// </summary>
    public void ResizeMap(int WantedSize)
    {
        Debug.Log("resize");
        int boundary = 50;
        int i = 0, j = 0, k = 0, parcours = 0;
        GameObject.Find("Map").GetComponent<IdleScript>().EraseLDVMap();
        for (int l = 0; l < 24; l++)
        {
            for (k = 50 - (boundary + parcours); k < boundary + parcours; k++)
            {
                // A cell of 4 or more stops the whole resize at once. The rings already walked
                // stay changed and the rest are untouched.
                if (MapRef.Map[k, i] < 4.0f)
                {
                    if (boundary > WantedSize)
                    {
                        MapRef.Map[k, i] = 0.0f;
                        MapRef.transform.Find("Tile" + k + ";" + i).gameObject.GetComponent<MeshRenderer>().enabled = false;
                    }
                    else
                    {
                        MapRef.Map[k, i] = 1.0f;
                        MapRef.transform.Find("Tile" + k + ";" + i).gameObject.GetComponent<MeshRenderer>().enabled = true;
                    }
                }
                else
                {
                    return;
                }
            }
            // Each loop ends one past its range, so the index is stepped back onto the corner
            // before the next side starts.
            k--;
            for (i = 50 - (boundary + parcours); i < boundary + parcours; i++)
            {
                if (MapRef.Map[k, i] < 4.0f)
                {
                    if (boundary > WantedSize)
                    {
                        MapRef.Map[k, i] = 0.0f;
                        MapRef.transform.Find("Tile" + k + ";" + i).gameObject.GetComponent<MeshRenderer>().enabled = false;
                    }
                    else
                    {
                        MapRef.Map[k, i] = 1.0f;
                        MapRef.transform.Find("Tile" + k + ";" + i).gameObject.GetComponent<MeshRenderer>().enabled = true;
                    }
                }
                else
                {
                    return;
                }
            }
            boundary--;
            // MapSize and the camera follow the boundary down to WantedSize, e.g. 20 gives size 20
            // / 4.2 + 6, about 10.76.
            if(boundary >= WantedSize)
            {
                MapSize = boundary;
                Camera.main.orthographicSize = boundary / 4.2f + 6f;
            }
            i--;
            k--;
            for (; k >= 50 - (boundary + 1 + parcours); k--)
            {
                if (MapRef.Map[k, i] < 4.0f)
                {
                    if (boundary > WantedSize)
                    {
                        MapRef.Map[k, i] = 0.0f;
                        MapRef.transform.Find("Tile" + k + ";" + i).gameObject.GetComponent<MeshRenderer>().enabled = false;
                    }
                    else
                    {
                        MapRef.Map[k, i] = 1.0f;
                        MapRef.transform.Find("Tile" + k + ";" + i).gameObject.GetComponent<MeshRenderer>().enabled = true;
                    }
                }
                else
                {
                    return;
                }
            }
            k++;
            for (; i >= 50 - (boundary + parcours); i--)
            {
                if (MapRef.Map[k, i] < 4.0f)
                {
                    if (boundary > WantedSize)
                    {
                        MapRef.Map[k, i] = 0.0f;
                        MapRef.transform.Find("Tile" + k + ";" + i).gameObject.GetComponent<MeshRenderer>().enabled = false;
                    }
                    else
                    {
                        MapRef.Map[k, i] = 1.0f;
                        MapRef.transform.Find("Tile" + k + ";" + i).gameObject.GetComponent<MeshRenderer>().enabled = true;
                    }
                }
                else
                {
                    return;
                }
            }
            boundary--;
            i++;
            if (boundary >= WantedSize)
            {
                MapSize = boundary;
                Camera.main.GetComponent<Camera>().orthographicSize = boundary / 4.2f + 6f;
            }
            parcours++;
        }
        return;
    }

    /// <summary>
    /// Clamps to 8..50 and updates MapSize and both controls without resizing the grid, e.g. 3
    /// becomes 8.
    /// </summary>
    public void SetMapSize(int value)
    {
        if (value < 8)
        {
            value = 8;
        }
        if (value > 50)
        {
            value = 50;
        }
        MapSize = value;
        GameObject.Find("MapSizeValue").GetComponent<TMP_InputField>().text = value + "";
        GameObject.Find("MapSizeSlider").GetComponent<Slider>().value = value;
    }

    public void UpdateInputSizeValue()
    {
        float value = GameObject.Find("MapSizeSlider").GetComponent<Slider>().value;
        GameObject.Find("MapSizeValue").GetComponent<TMP_InputField>().text = value + "";
        // Only a change in the whole number resizes, e.g. slider 20 with MapSize 20 does nothing.
        if (MapSize != (int)value)
        {
            ResizeMap((int)value);
        }
    }

    public void UpdateName(string value)
    {
        Debug.Log("change");
        // An empty field falls back to the placeholder, which holds the last name set here, so
        // clearing the field keeps the current name.
        if (value == "")
        {
            value = GameObject.Find("Settings").transform.Find("MapName").transform.Find("Placeholder").GetComponent<TextMeshProUGUI>().text;
        }
        MapName = value;
        GameObject.Find("Map Name").GetComponent<TextMeshProUGUI>().SetText(value);
        GameObject.Find("Settings").transform.Find("MapName").transform.Find("Placeholder").GetComponent<TextMeshProUGUI>().SetText(value);
    }

    /// <summary>
    /// Returns the boundary of the first side holding a nonzero cell, using the same ring walk as
    /// ResizeMap. For example, a nonzero cell first met on the i = 15 row gives 20. An all-zero
    /// grid runs out the 24 rings and returns 2.
    /// </summary>
    public int SetMapSizeToReal()
    {

        int i = 0, j = 0, k = 0, boundary = 50, parcours = 0;
        for (int x = 0; x < 24; x++)
        {
            for (k = 50 - (boundary + parcours); k < boundary + parcours; k++)
            {
                if (MapRef.Map[k, i] != 0.0)
                {
                    return boundary;
                }
            }
            k--;
            for (i = 50 - (boundary + parcours); i < boundary + parcours; i++)
            {
                if (MapRef.Map[k, i] != 0.0)
                {
                    return boundary;
                }
            }
            boundary--;
            i--;
            k--;
            for (; k >= 50 - (boundary + 1 + parcours); k--)
            {
                if (MapRef.Map[k, i] != 0.0)
                {
                    return boundary;
                }
            }
            k++;
            for (; i >= 50 - (boundary + parcours); i--)
            {
                if (MapRef.Map[k, i] != 0.0)
                {
                    return boundary;
                }

            }
            boundary--;
            i++;
            parcours++;
        }
        return boundary;

    }

    public void UpdateSlideSizeValue()
    {
        int value;
        // Unparsable text falls back to the current MapSize, and parsed values are clamped to
        // 8..50. Then both controls are rewritten and the grid is always resized.
        if (int.TryParse(GameObject.Find("MapSizeValue").GetComponent<TMP_InputField>().text, out value))
        {
            if (value < 8)
            {
                value = 8;
            }
            if (value > 50)
            {
                value = 50;
            }
        }
        else
        {
            value = MapSize;
        }
        Debug.Log(value);
        GameObject.Find("MapSizeSlider").GetComponent<Slider>().value = value;
        GameObject.Find("MapSizeValue").GetComponent<TMP_InputField>().text = value + "";
        ResizeMap(value);

    }
}
