/*
 * Handles the mouse on one map tile, whose x and z position are the tile's indices into the Map
 * grid held by IdleScript. In edit mode a left click paints a hidden tile visible (value 1) or
 * drops a wall on a visible one (value 4), and a right click hides it again (value 0). Holding a
 * button while dragging across tiles repeats these edits, limited by the LastDraw, LastDrawTimming
 * and LastDrawType fields that every tile shares through IdleScript. In consult mode a right click
 * places or moves a single target and a left click adds or removes an obstacle. Each of these
 * changes is followed by DrawLDVMap, which casts rays from the target and marks cells it cannot
 * see.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using TMPro;

public class Cursors : MonoBehaviour
{
    public GameObject CursorRef;
    public GameObject CursorImage;
    public GameObject CanvasRef;
    public GameObject Map;
    public GameObject LDVMap;
    public GameObject Settings;
    public GameObject GroundTile1;
    public GameObject GroundTile2;
    public GameObject WallTileRef;
    public GameObject WholeTileRef;
    public GameObject CursorPrefab;
    public GameObject NoLDV;
    public GameObject TargetPrefab;
    public GameObject CawottPrefab;

    public int[] targetPos;
    public Texture2D cursorPointer;

    public HoverListener MenuHoverListener;

    /// <summary>
    /// Rays in DrawLDVMap only hit colliders on these two layers.
    /// </summary>
    string[] layerNames = { "Ignore Raycast", "Default" };

    /// <summary>
    /// Refreshed from the obstacles component before each use and indexed [x, z] like Map, so a
    /// tile reads its own slot.
    /// </summary>
    public GameObject[,] Obstacles;

    /// <summary>
    /// Public wrapper so IdleScript.EraseMap can remove every non-wall tile through this component.
    /// </summary>
    public void Destroy()
    {
        Destroy(this.gameObject);
    }

    // Start is called before the first frame update
    void Start()
    {
        // Scene objects are looked up by name once here, so they must exist when the tile starts.
        CanvasRef = GameObject.Find("MenuCanvas");
        Map = GameObject.Find("Map");
        Settings = GameObject.Find("Settings");
        targetPos = new int[2] { 1, 1 };
        MenuHoverListener = GameObject.Find("MenuCanvas").GetComponent<HoverListener>();
        LDVMap = GameObject.Find("LDVMap");
    }

    // Update is called once per frame
    void Update()
    {
        
    }

    private void OnMouseEnter()
    {
        // Pointer is over a menu, so the tile ignores it and the click stays with the UI.
        if (MenuHoverListener.isUIOverride)
        {
            return;
        }

        Debug.Log("Enter");
        // Tiles sit at whole-number positions, so truncating x and z gives the Map indices
        // directly.
        int[] pos = new int[2] { (int)transform.position.x, (int)transform.position.z };

        // Drag editing: entering a tile with a button held acts like a click on it.
        if (Settings.GetComponent<Settings>().DropForBuild && Settings.GetComponent<Settings>().EditMod)
        {
            if (Input.GetMouseButton(0)) // left click to put
            {
                // Redraws only on a different tile or after 0.4 s. Example: a draw at (3,4) at
                // time 10.0, then re-entering (3,4) at 10.2 does nothing, but at 10.5 it draws
                // again.
                if (Map.GetComponent<IdleScript>().LastDraw[0] != pos[0] || Map.GetComponent<IdleScript>().LastDraw[1] != pos[1] || Time.time - Map.GetComponent<IdleScript>().LastDrawTimming >= 0.4f) // taking the pos and time of the last draw
                {
                    OnMouseDown();
                    return;
                }
            }

            if (Input.GetMouseButton(1)) // right click to suppr
            {
                Debug.Log(Map.GetComponent<IdleScript>().LastDraw);
                Debug.Log(pos[0] + "" + pos[1]);
                HandleRightClick();
                return;
            }
        }

        // The cursor cube is kept in CursorRef so OnMouseExit and OnMouseDown can destroy it.
        if (Settings.GetComponent<Settings>().EditMod || GetComponent<MeshRenderer>().enabled)
        {
            CursorRef = Instantiate(CursorPrefab, transform.position + new Vector3(0, 0.502f, 0), Quaternion.identity);
            Cursor.SetCursor(cursorPointer, new Vector2(11.6f, -0.6f), CursorMode.Auto);
        }
        else
        {
            Cursor.SetCursor(null, Vector2.zero, CursorMode.Auto);
        }
    }

    /// <summary>
    /// Hides the distance label by scaling it to zero and removes this tile's cursor cube.
    /// </summary>
    private void OnMouseExit()
    {
        if (!MenuHoverListener.isUIOverride)
        {
            Cursor.SetCursor(null, Vector2.zero, CursorMode.Auto);
        }

        GameObject.Find("CanvasPO").transform.localScale = new Vector3(0f, 0f, 0f);
        Destroy(CursorRef);

    }

    /// <summary>
    /// Runs every frame while hovered. GetMouseButtonDown fires only on the press frame, so a held
    /// right button erases once here.
    /// </summary>
    private void OnMouseOver()
    {
        if (MenuHoverListener.isUIOverride)
        {
            return;
        }

        if (Input.GetMouseButtonDown(1))
        {
            HandleRightClick();
        }

        if (!Settings.GetComponent<Settings>().EditMod && GetComponent<MeshRenderer>().enabled)
        {
            // With no target yet, the sight map is drawn from the hovered tile itself, because
            // DrawLDVMap falls back to this tile's position.
            if (!GameObject.Find("TargetPrefab(Clone)"))
            {
                StartCoroutine(DrawLDVMap());
                return;
            }

            DisplayPO();
        }
        else
        {
            // Recreates the cursor cube if it is gone, for example after HoverListener destroyed
            // it while the pointer crossed the UI.
            if (!GameObject.Find("Cursor(Clone)"))
            {
                OnMouseEnter();
            }
        }
    }

    private void HandleRightClick()
    {
        int[] pos = new int[2] { 0, 0 };
        int xPos;
        int yPos;

        xPos = (int)transform.position.x;
        yPos = (int)transform.position.z;

        if (MenuHoverListener.isUIOverride)
        {
            return;
        }

        if (Settings.GetComponent<Settings>().EditMod && GetComponent<MeshRenderer>().enabled)
        {
            if (Time.time - Map.GetComponent<IdleScript>().LastDrawTimming < 0.4f && Map.GetComponent<IdleScript>().LastDrawType == 2) // Bad since you can delete wall by a simple click but we need delete by right click
            {

            }
            else
            {
                // Records the erase in the same fields a paint uses, so drag erasing shares the
                // 0.4 s throttle with drag painting.
                Map.GetComponent<IdleScript>().LastDraw[0] = xPos;
                Map.GetComponent<IdleScript>().LastDraw[1] = yPos;
                Map.GetComponent<IdleScript>().LastDrawTimming = Time.time;

                GetComponent<MeshRenderer>().enabled = false;
                Map.GetComponent<IdleScript>().Map[xPos, yPos] = 0f;
                Map.GetComponent<IdleScript>().LastDrawType = 0;
            }
        }
        else if (GetComponent<MeshRenderer>().enabled && !Settings.GetComponent<Settings>().EditMod) // Only delete target of ldv and cawott
        {
            GameObject Target = GameObject.Find("TargetPrefab(Clone)");
            // A tile holding an obstacle cannot take the target.
            Obstacles = GameObject.Find("Obstacles").GetComponent<obstacles>().Obstacles;

            if (Obstacles[(int)transform.position.x, (int)transform.position.z] != null)
            {
                return;
            }

            if (Target != null)
            {
                // The old target's cell is remembered, so a click on that same cell only removes
                // the target instead of placing a new one there.
                pos[0] = (int)Target.transform.position.x;
                pos[1] = (int)Target.transform.position.z;

                Destroy(Target);
                // DrawLDVMap waits one frame before searching for the target. Destroy takes effect
                // at the end of the frame, so by then the search finds the new target placed
                // below, not the removed one.
                StartCoroutine(DrawLDVMap());
            }
            else
            {
                // The first target needs no redraw here, since OnMouseOver has been drawing the
                // sight map from this tile.
                Instantiate(TargetPrefab, transform.position, Quaternion.identity);
                return;
            }

            // Example: a target at (5,5) and a right click on (5,5) just removes it, while a right
            // click on (7,2) moves it there.
            if (pos[0] == (int)transform.position.x && pos[1] == (int)transform.position.z)
            {
                return;
            }
            else
            {
                Instantiate(TargetPrefab, transform.position, Quaternion.identity);
            }
        }
    }

    private void OnMouseDown() // WARNING : THAT FUNCTION HANDLE THE LEFT CLICK
    {
        if (MenuHoverListener.isUIOverride)
        {
            return;
        }

        int xPos;
        int yPos;

        xPos = (int)transform.position.x;
        yPos = (int)transform.position.z;

        if (Settings.GetComponent<Settings>().EditMod)
        {
            // A hidden tile is shown and marked as floor (1). A visible tile gets a wall instead,
            // unless its cell holds 2.
            if (!GetComponent<MeshRenderer>().enabled)
            {
                Map.GetComponent<IdleScript>().Map[xPos, yPos] = 1f;
                GetComponent<MeshRenderer>().enabled = true;

                Map.GetComponent<IdleScript>().LastDraw[0] = xPos;
                Map.GetComponent<IdleScript>().LastDraw[1] = yPos;
                Map.GetComponent<IdleScript>().LastDrawType = 1;
                Map.GetComponent<IdleScript>().LastDrawTimming = Time.time;
            }
            else if (Map.GetComponent<IdleScript>().Map[(int)transform.position.x, (int)transform.position.z] != 2f)
            {
                // Same offset as the walls that DrawMap builds, so placed and loaded walls line
                // up.
                Instantiate(WallTileRef, transform.position + new Vector3(- 0.001f, 0.24f, - 0.001f), Quaternion.identity, Map.transform);

                Map.GetComponent<IdleScript>().Map[xPos, yPos] = 4f;
                Map.GetComponent<IdleScript>().LastDraw[0] = xPos;
                Map.GetComponent<IdleScript>().LastDraw[1] = yPos;
                Map.GetComponent<IdleScript>().LastDrawType = 1;
                Map.GetComponent<IdleScript>().LastDrawTimming = Time.time;

                // Removes the cursor cube so it does not stay on top of the new wall.
                Destroy(CursorRef);
            }
        }
        else
        {
            if (!GetComponent<MeshRenderer>().enabled)
            {
                return;
            }

            Obstacles = GameObject.Find("Obstacles").GetComponent<obstacles>().Obstacles;

            if (Obstacles[(int)transform.position.x, (int)transform.position.z] == null)
            {
                // An obstacle is not placed on the target's own cell.
                if (GameObject.Find("TargetPrefab(Clone)") && GameObject.Find("TargetPrefab(Clone)").transform.position == transform.position)
                {
                    return;
                }

                Obstacles[(int)transform.position.x, (int)transform.position.z] = Instantiate(CawottPrefab, transform.position, Quaternion.identity, GameObject.Find("Obstacles").transform);
            }
            else
            {
                // Unity treats a destroyed object as null, so the next click on this cell adds a
                // new obstacle.
                Destroy(Obstacles[(int)transform.position.x, (int)transform.position.z]);
            }

            // Obstacles block rays, so the sight map is recomputed after every change.
            StartCoroutine(DrawLDVMap());
        }
    }

    public void DisplayPO()
    {
        // Grid (Manhattan) distance from the target. Example: target (5,5) and tile (7,2) give 2 +
        // 3 = 5.
        int distance = Mathf.Abs((int)GameObject.Find("TargetPrefab(Clone)").transform.position.x - (int)transform.position.x) + Mathf.Abs((int)GameObject.Find("TargetPrefab(Clone)").transform.position.z - (int)transform.position.z);

        // Distance 0 means the pointer is on the target, and the label is hidden by scaling it to
        // zero.
        if (distance > 0)
        {
            GameObject.Find("CanvasPO").transform.position = transform.position + new Vector3(0, 1f, 0);
            GameObject.Find("CanvasPO").transform.localScale = new Vector3(1f, 1f, 1f);
            GameObject.Find("CanvasPO").transform.GetChild(0).GetComponent<TextMeshProUGUI>().SetText("" + distance);
        }
        else
        {
            GameObject.Find("CanvasPO").transform.localScale = new Vector3(0f, 0f, 0f);
        }
    }

    /// <summary>
    /// Checks each of the 50×50 cells whose value is above 0 and below 4, so hidden cells and walls
    /// are skipped.
    /// </summary>
    public IEnumerator DrawLDVMap()
    {
        // Lets deferred Destroy and Instantiate calls from the click settle before the target is
        // looked up.
        yield return null;

        int i = 0;
        int j = 0;
        RaycastHit hit;

        Vector3 targetPos;

        if (GameObject.Find("TargetPrefab(Clone)"))
        {
            targetPos = GameObject.Find("TargetPrefab(Clone)").transform.position;
        }
        else
        {
            targetPos = transform.position;
        }

        while (i < 50) // X
        {
            while (j < 50) // Y
            {
                if (Map.GetComponent<IdleScript>().Map[i, j] > 0f && Map.GetComponent<IdleScript>().Map[i, j] < 4f)
                {
                    // The ray starts 0.6 above the target and runs parallel to the line from the
                    // target to the cell's ground point, out to 50 units.
                    if (Physics.Raycast(targetPos + new Vector3(0, 0.6f, 0), new Vector3(i, 0, j) - targetPos, out hit, 50f, LayerMask.GetMask(layerNames)))
                    {
                        // A hit no farther than the cell means something blocks the view, and a
                        // NoLDV marker is added unless the cell already has one. Example: target
                        // (10,10) and cell (10,15) at distance 5, with a wall hit at 3, get a
                        // marker.
                        if (hit.distance <= Vector3.Distance(targetPos, new Vector3(i, 0, j)) && Map.GetComponent<IdleScript>().VisionMap[i, j] == null)
                        {
                            Map.GetComponent<IdleScript>().VisionMap[i, j] = Instantiate(NoLDV, new Vector3(i - 0.01f, 0.01f, j - 0.01f), Quaternion.identity, LDVMap.transform);
                        }
                        else if (hit.distance > Vector3.Distance(targetPos, new Vector3(i, 0, j)))
                        {
                            if (Map.GetComponent<IdleScript>().VisionMap[i, j] != null)
                            {
                                Destroy(Map.GetComponent<IdleScript>().VisionMap[i, j]);
                            }
                            // The slot is cleared so VisionMap matches the markers that actually
                            // exist.
                            Map.GetComponent<IdleScript>().VisionMap[i, j] = null;
                        }
                    }
                    else
                    {
                        if (Map.GetComponent<IdleScript>().VisionMap[i, j] != null)
                        {
                            Destroy(Map.GetComponent<IdleScript>().VisionMap[i, j]);
                        }
                        Map.GetComponent<IdleScript>().VisionMap[i, j] = null;
                    }

                }

                j++;
            }
            j = 0;
            i++;
        }
        yield return null;
    }
}
