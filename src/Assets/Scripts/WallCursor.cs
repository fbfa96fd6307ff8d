/*
 * Handles a single map tile under the mouse in edit mode. Entering it sets the pointer cursor and
 * spawns a marker above it. A right click, or entering it with the right button held while
 * DropForBuild is on, clears it through HandleRightClick. Clearing sets its IdleScript.Map cell to
 * 1, hides its renderer, records the cell and time as the last draw and destroys this object. All
 * three mouse handlers skip their work while HoverListener reports UI under the pointer, except
 * that OnMouseExit still destroys the marker.
 */
using UnityEngine;

public class WallCursor : MonoBehaviour
{
    public GameObject CursorRef;
    public GameObject CursorImage;
    public GameObject CanvasRef;
    public GameObject Map;
    public GameObject Settings;
    public GameObject GroundTile1;
    public GameObject GroundTile2;
    public GameObject WallTileRef;
    public GameObject WholeTileRef;
    public GameObject CursorPrefab;
    public Texture2D cursorPointer;
    public HoverListener MenuHoverListener;




    // Start is called before the first frame update
    void Start()
    {
        CanvasRef = GameObject.Find("Canvas");
        Map = GameObject.Find("Map");
        Settings = GameObject.Find("Settings");
        MenuHoverListener = GameObject.Find("MenuCanvas").GetComponent<HoverListener>();
    }

    // Update is called once per frame
    void Update()
    {
    }

    private void OnMouseEnter()
    {
        if (MenuHoverListener.isUIOverride)
        {
            return;
        }

        // Tile world position rounded to grid indices, e.g. x 12.4 gives 12.
        int x_pos = Mathf.RoundToInt(this.transform.position.x);
        int z_pos = Mathf.RoundToInt(this.transform.position.z);
        Vector2 pointerPos = new Vector2(11.6f, -0.6f);

        if (Settings.GetComponent<Settings>().DropForBuild && Input.GetMouseButton(1))
        {
            // Dragging clears only a cell other than the last drawn one, or the same cell 0.4 s or
            // more later. For example, re-entering the last cell after 0.2 s falls through to the
            // hover cursor.
            if (Map.GetComponent<IdleScript>().LastDraw[0] != x_pos || Map.GetComponent<IdleScript>().LastDraw[1] != z_pos || Time.time - Map.GetComponent<IdleScript>().LastDrawTimming >= 0.4f)
            {
                Debug.Log(Map.GetComponent<IdleScript>().LastDraw[0] + "" + Map.GetComponent<IdleScript>().LastDraw[1]);
                Debug.Log(x_pos + "" + z_pos);
                HandleRightClick();
                return;

            }

        }
        if (Settings.GetComponent<Settings>().EditMod)
        {
            if (Settings.GetComponent<Settings>().SmartMouse)
            {
                pointerPos = new Vector2(0f, 10f);
            }

            Cursor.SetCursor(cursorPointer, pointerPos, CursorMode.Auto);
            CursorRef = Instantiate(CursorPrefab, this.transform.position + new Vector3(0, 0.71f, 0), Quaternion.identity);
        }
    }
    private void OnMouseOver()
    {
        if (MenuHoverListener.isUIOverride)
        {
            return;
        }
        // GetMouseButtonDown fires only on the press frame, so holding the button clears this tile
        // once; further tiles go through OnMouseEnter.
        if (Input.GetMouseButtonDown(1))
        {
            HandleRightClick();
        }
    }

    private void OnMouseExit()
    {
        Destroy(CursorRef);
        if (!MenuHoverListener.isUIOverride)
        {
            Cursor.SetCursor(null, Vector2.zero, CursorMode.Auto);
        }

    }

    private void HandleRightClick()
    {
        if (Settings.GetComponent<Settings>().EditMod == true)
        {
            int x_pos = Mathf.RoundToInt(this.transform.position.x);
            int z_pos = Mathf.RoundToInt(this.transform.position.z);
            this.GetComponent<MeshRenderer>().enabled = false;
            Map.GetComponent<IdleScript>().Map[x_pos, z_pos] = 1.0f;
            Destroy(CursorRef);
            Cursor.SetCursor(null, Vector2.zero, CursorMode.Auto);
            Map.GetComponent<IdleScript>().LastDraw[0] = x_pos;
            Map.GetComponent<IdleScript>().LastDraw[1] = z_pos;
            Map.GetComponent<IdleScript>().LastDrawType = 2;
            Map.GetComponent<IdleScript>().LastDrawTimming = Time.time;

            Destroy();
        }
    }
    /// <summary>
    /// This parameterless overload destroys the whole GameObject, not just this component.
    /// </summary>
    public void Destroy()
    {
        Destroy(this.gameObject);
    }

}
