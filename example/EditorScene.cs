// The host's part, not Unity's code: builds in code the scene that the Unity editor held (no .unity file),
// with the names, components, prefabs and fields that the scripts look up. Art is blank.
using TMPro;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public static class EditorScene
{
    /// <summary>
    /// Reset comes first, so building again starts from an empty scene. Nothing here runs a script:
    /// AddComponent only queues Start, so every object below exists before the first frame starts
    /// any of them.
    /// </summary>
    public static void Build()
    {
        Engine.Reset();
        // Prefabs live under an inactive holder: never found, started, updated, hit or drawn.
        GameObject prefabs = New("Prefabs");
        // Only the holder is inactive. Each prefab keeps activeSelf true, which Instantiate
        // copies, so clones placed elsewhere are active.
        prefabs.SetActive(false);
        // One texture object, shared by every script given cursorPointer below.
        Texture2D pointer = new Texture2D(16, 16) { name = "pointer" };

        New("EventSystem").AddComponent<EventSystem>();
        GameObject menuCanvas = New("MenuCanvas");
        menuCanvas.AddComponent<HoverListener>();
        menuCanvas.AddComponent<ResetCursor>();
        New("Canvas");
        GameObject menu = New("Menu");
        menu.AddComponent<Animator>();
        menu.AddComponent<Animation>();
        menu.AddComponent<Menu>();
        GameObject closeIcon = New("CloseIcon");
        closeIcon.AddComponent<CloseIcon>();
        closeIcon.AddComponent<CursorHoverPointor>().cursorPointer = pointer;
        closeIcon.AddComponent<MousePointerController>().cursorPointer = pointer;
        New("UICamera").AddComponent<Camera>();

        Settings settings = New("Settings").AddComponent<Settings>();
        // MapName is a child of Settings, and Placeholder a child of MapName. GameObject.Find
        // still reaches them by name because all of them are active.
        GameObject mapName = New("MapName", settings.transform);
        mapName.AddComponent<TMP_InputField>();
        New("Placeholder", mapName.transform).AddComponent<TextMeshProUGUI>();
        New("Map Name").AddComponent<TextMeshProUGUI>();
        New("MapSizeValue").AddComponent<TMP_InputField>();
        New("MapSizeSlider").AddComponent<Slider>();
        New("EditorModCheckbox").AddComponent<Toggle>();
        GameObject canvasPO = New("CanvasPO");
        // A zero scale hides this canvas; Commands.Show prints its text only when x is nonzero.
        canvasPO.transform.localScale = new Vector3(0, 0, 0);
        New("PO", canvasPO.transform).AddComponent<TextMeshProUGUI>();
        New("Obstacles").AddComponent<obstacles>();
        New("LDVMap");
        GameObject mainCamera = New("MainCamera", New("CameraRig").transform);
        // Tagged MainCamera, the tag Unity's Camera.main looks for.
        mainCamera.tag = "MainCamera";
        mainCamera.AddComponent<Camera>();
        mainCamera.AddComponent<zoom>();
        mainCamera.AddComponent<Screenshot>();

        GameObject cursor = New("Cursor", prefabs.transform);
        GameObject target = New("TargetPrefab", prefabs.transform);
        GameObject cawott = New("Cawott", prefabs.transform);
        // Layer 2 is the one LayerMask.GetMask("Ignore Raycast") gives, so the mouse ray passes
        // through copies of this prefab.
        cawott.layer = 2;
        cawott.AddComponent<MeshRenderer>();
        // The collider is raised half a unit, so with the default size it spans y 0 to 1 above the
        // object's position.
        cawott.AddComponent<BoxCollider>().center = new Vector3(0, 0.5f, 0);
        GameObject noLDV = New("NoLDV", prefabs.transform);
        noLDV.AddComponent<MeshRenderer>();
        GameObject wallTile = New("WallTile", prefabs.transform);
        wallTile.tag = "Wall";
        wallTile.AddComponent<MeshRenderer>();
        wallTile.AddComponent<BoxCollider>();
        WallCursor wallCursor = wallTile.AddComponent<WallCursor>();
        wallCursor.CursorPrefab = cursor;
        wallCursor.cursorPointer = pointer;
        // Two ground tile prefabs, differing only in name, each with the same prefab references on
        // its Cursors.
        GameObject[] groundTiles = new GameObject[2];
        for (int i = 0; i < 2; i++)
        {
            groundTiles[i] = New("GroundTile" + (i + 1), prefabs.transform);
            groundTiles[i].AddComponent<MeshRenderer>();
            // A thin 1 by 0.1 by 1 box: for a tile at y 0 the downward mouse ray meets its top at
            // 0.05. That is below the 0.5 top of a wall placed at y 0, so a wall in the same cell
            // is hit first.
            groundTiles[i].AddComponent<BoxCollider>().size = new Vector3(1, 0.1f, 1);
            Cursors cursors = groundTiles[i].AddComponent<Cursors>();
            cursors.CursorPrefab = cursor;
            cursors.TargetPrefab = target;
            cursors.CawottPrefab = cawott;
            cursors.NoLDV = noLDV;
            cursors.WallTileRef = wallTile;
            cursors.cursorPointer = pointer;
        }

        // The map script and Settings.MapRef point at the same object, and Preview later takes its
        // tile prefabs from it.
        IdleScript map = New("Map").AddComponent<IdleScript>();
        map.GroundTile1 = groundTiles[0];
        map.GroundTile2 = groundTiles[1];
        map.WallTile = wallTile;
        settings.MapRef = map;

        GameObject categorie = New("Categorie1");
        categorie.AddComponent<Animation>();
        categorie.AddComponent<CategorieScript>();
        New("Maps", categorie.transform);
        GameObject mapButton = New("MapButton", prefabs.transform);
        mapButton.tag = "MapButton";
        mapButton.AddComponent<LayoutElement>();
        // Commands.Show reads this child order: LoadMapButton is MapButton's first child, Panel is
        // its first, and Miniature is Panel's first, added before Name.
        GameObject loadButton = New("LoadMapButton", mapButton.transform);
        loadButton.AddComponent<LoadMapButton>();
        loadButton.AddComponent<Animation>();
        GameObject panel = New("Panel", loadButton.transform);
        New("Miniature", panel.transform).AddComponent<RawImage>();
        New("Name", panel.transform).AddComponent<TextMeshProUGUI>();
        New("MapScroll2").AddComponent<MapsGestion>().MapButtonPrefab = mapButton;

        GameObject emptyTile = New("EmptyTile", prefabs.transform);
        emptyTile.AddComponent<MeshRenderer>();
        New("EmptyTiles").AddComponent<EmptyTiles>().EmptyTile = emptyTile;
    }

    // A map preview beside the map, as a map list's entry would hold it.
    public static GameObject Preview(string fileName)
    {
        // Needs Build to have run, since the tile prefabs come from the Map object.
        IdleScript map = GameObject.Find("Map").GetComponent<IdleScript>();
        GameObject preview = New("Preview");
        // At x 60, beyond the 0 to 49 range of Show's map grid.
        preview.transform.position = new Vector3(60, 0, 0);
        MapFunctions functions = preview.AddComponent<MapFunctions>();
        functions.FileName = fileName;
        functions.MapRef = map.gameObject;
        // MiniMap is added first and Miniature second, the child order Show reads.
        buildMiniMap miniMap = New("MiniMap", preview.transform).AddComponent<buildMiniMap>();
        miniMap.GroundTile1 = map.GroundTile1;
        miniMap.GroundTile2 = map.GroundTile2;
        miniMap.WallTile = map.WallTile;
        GameObject miniature = New("Miniature", preview.transform);
        miniature.AddComponent<Image>();
        miniature.AddComponent<GetMinia>();
        return preview;
    }

    /// <summary>
    /// The constructor puts the object among the roots, and setting parent moves it under the given
    /// parent with its local position still zero.
    /// </summary>
    static GameObject New(string name, Transform parent = null)
    {
        GameObject obj = new GameObject(name);
        obj.transform.parent = parent;
        return obj;
    }
}
