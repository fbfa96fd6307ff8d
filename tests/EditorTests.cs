/*
 * Drives the map editor with the same text commands the console example reads, then checks what
 * `show` prints and the editor's own state. Each test gets a fresh temporary folder as the current
 * directory, and Start builds the scene there. Screen runs commands and splits the printout: the
 * first line describes the map, the second lists the map buttons, and the last 50 lines are the
 * grid. Cell and Count read that grid, and Map gives the component that holds cell values and map
 * ids.
 */
using System;
using System.IO;
using System.Linq;
using TMPro;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

// Each test starts the editor as the example does, in a fresh folder holding a copy of the Maps/ that git ships
// (maps saved by runs from the repo root left out).
public class EditorTests
{
    /// <summary>
    /// The Maps path climbs four folders up from the test binaries' folder. Only Default0.txt is
    /// copied, so every test starts with no saved maps. Setting the current directory before Start
    /// makes the editor's relative Maps/ paths resolve inside this folder. The current directory is
    /// process-wide, so tests run in parallel would share one folder, which is why parallel runs
    /// are turned off.
    /// </summary>
    public EditorTests()
    {
        string maps = Path.GetFullPath(Path.Combine(AppContext.BaseDirectory, "../../../../Maps"));
        string folder = Directory.CreateTempSubdirectory("mapeditor").FullName;
        Directory.CreateDirectory(Path.Combine(folder, "Maps/Miniatures"));
        Directory.CreateDirectory(Path.Combine(folder, "Maps/Default"));
        File.Copy(Path.Combine(maps, "Default/Default0.txt"), Path.Combine(folder, "Maps/Default/Default0.txt"));
        Directory.SetCurrentDirectory(folder);
        Commands.Start();
    }

    /// <summary>
    /// The lookup is repeated on each access, so it always finds whichever Map object the scene
    /// holds at that moment.
    /// </summary>
    static IdleScript Map => GameObject.Find("Map").GetComponent<IdleScript>();

    // Runs the typed commands, then returns what `show` prints.
    static string[] Screen(params string[] commands)
    {
        // Every command writes to the same buffer, so the returned lines include output from the
        // earlier commands as well. The trailing newline is trimmed so that the last element is
        // the bottom grid row.
        StringWriter output = new StringWriter();
        foreach (string command in commands.Append("show"))
        {
            Commands.Run(command, output);
        }
        return output.ToString().TrimEnd('\n').Split('\n');
    }

    /// <summary>
    /// Rows are printed with the highest z first, so z counts up from the last line. For example, z
    /// = 0 is screen[Length - 1] and z = 10 is ten lines above it.
    /// </summary>
    static char Cell(string[] screen, int x, int z) => screen[screen.Length - 1 - z][x];

    /// <summary>
    /// Counts only over the 50 grid rows, so the header and list lines cannot add matches.
    /// </summary>
    static int Count(string[] screen, char c) => screen.TakeLast(50).Sum(row => row.Count(ch => ch == c));

    [Fact]
    public void StartDrawsTheDefaultMapAndListsTheSavedOnes()
    {
        // The map file is written after the constructor's Start, so Start is called again to make
        // the list pick it up.
        File.WriteAllText("Maps/Arena3.txt", "3\nArena\n45\n");
        Commands.Start();
        string[] screen = Screen();
        Assert.StartsWith("map \"New Map\" size 45 slider 45 edit on ", screen[0]);
        Assert.Equal("maps: Arena3.txt", screen[1]);
        Assert.Equal("Arena", GameObject.Find("Arena3.txt").transform.Find("Panel").Find("Name").GetComponent<TextMeshProUGUI>().text);
        // 2025 = 45 × 45: the default 45-sized map shows only ground cells.
        Assert.Equal(2025, Count(screen, '.'));
        Assert.Equal(4, Map.NewMapID);
    }

    [Fact]
    public void PaintShowsEmptyCellsAndDragsOnlyWithDropForBuild()
    {
        // With DropForBuild on (the default), dragging from cell 0 to cell 1 paints both. Once it
        // is off, only the cell pressed at 0,20 is painted, and 1,20 stays empty.
        string[] screen = Screen("over 0 10", "down 0", "over 1 10", "up 0",
            "send Settings set_DropForBuild false", "over 0 20", "down 0", "over 1 20", "up 0");
        Assert.Equal('.', Cell(screen, 0, 10));
        Assert.Equal(1f, Map.Map[0, 10]);
        Assert.Equal('.', Cell(screen, 1, 10));
        Assert.Equal('.', Cell(screen, 0, 20));
        Assert.Equal(' ', Cell(screen, 1, 20));
        Assert.Equal(0f, Map.Map[1, 20]);
    }

    [Fact]
    public void LeftClickOnGroundPutsAWallAndRightClickRemovesIt()
    {
        // A left click turns ground (value 1) into a wall (value 4); a right click on that wall
        // turns it back into ground.
        string[] screen = Screen("over 10 10", "click 0");
        Assert.Equal('#', Cell(screen, 10, 10));
        Assert.Equal(4f, Map.Map[10, 10]);
        screen = Screen("click 1");
        Assert.Equal('.', Cell(screen, 10, 10));
        Assert.Equal(1f, Map.Map[10, 10]);
    }

    [Fact]
    public void RightClickOnGroundErasesIt()
    {
        string[] screen = Screen("over 12 12", "click 1");
        Assert.Equal(' ', Cell(screen, 12, 12));
        Assert.Equal(0f, Map.Map[12, 12]);
    }

    [Fact]
    public void EditModeHidesTheObstaclesAndClearsTheLineOfSight()
    {
        // In consult mode, a right click places the target 'T' and a left click places an obstacle
        // 'o'. Turning edit mode back on hides both and every 'x' mark, and turning it off again
        // shows the obstacle once more.
        string[] screen = Screen("send Settings SetEditMod false", "over 20 20", "click 1", "over 24 20", "click 0");
        Assert.Contains(" edit off ", screen[0]);
        Assert.Equal('o', Cell(screen, 24, 20));
        screen = Screen("over 0 0", "send Settings SetEditMod true");
        Assert.Equal('.', Cell(screen, 24, 20));
        Assert.Equal(0, Count(screen, 'x') + Count(screen, 'T'));
        Assert.Equal('o', Cell(Screen("send Settings SetEditMod false"), 24, 20));
    }

    [Fact]
    public void AnObstacleHidesTheCellsBehindItFromTheTarget()
    {
        // The target at 20,20 and the obstacle at 20,22 lie on one column, so 20,25 behind the
        // obstacle is hidden ('x'). 25,20 is off that line and stays visible. Clicking the
        // obstacle again removes it and clears the shadow.
        string[] screen = Screen("send Settings SetEditMod false", "over 20 20", "click 1", "over 20 22", "click 0");
        Assert.Equal('T', Cell(screen, 20, 20));
        Assert.Equal('o', Cell(screen, 20, 22));
        Assert.Equal('x', Cell(screen, 20, 25));
        Assert.Equal('.', Cell(screen, 25, 20));
        screen = Screen("click 0");
        Assert.Equal('.', Cell(screen, 20, 22));
        Assert.Equal('.', Cell(screen, 20, 25));
    }

    [Fact]
    public void HoveringShowsTheRangeFromTheTarget()
    {
        // The hovered cell is 3 cells from the target (20 to 23 on x), so the range printed is 3.
        Assert.Contains("po 3", Screen("send Settings SetEditMod false", "over 20 20", "click 1", "over 23 20"));
    }

    [Fact]
    public void ResizeKeepsTheSizeWithinItsBounds()
    {
        // 900 = 30 × 30 ground cells. Non-numeric input keeps the current size, and 5 is raised to
        // 8, the lowest size accepted here.
        string[] screen = Screen("set MapSizeSlider 30");
        Assert.Equal(900, Count(screen, '.'));
        Assert.Contains(" size 30 slider 30 ", screen[0]);
        Assert.Contains(" size 30 slider 30 ", Screen("set MapSizeValue abc")[0]);
        Assert.Contains(" size 8 slider 8 ", Screen("set MapSizeValue 5")[0]);
    }

    [Fact]
    public void AnEmptyNameKeepsTheCurrentOne()
    {
        Assert.StartsWith("map \"Arena\"", Screen("send Settings UpdateName Arena", "send Settings UpdateName")[0]);
    }

    [Fact]
    public void SaveWritesTheMapItsMiniatureAndItsButton()
    {
        string[] screen = Screen("send Map SaveMap");
        string[] lines = File.ReadAllLines("Maps/New Map1.txt");
        Assert.Equal(new[] { "1", "New Map", "45", "0 0 ", "0" }, lines.Take(5));
        // Three header lines, then two lines for each of the 2500 cells of the 50 × 50 grid.
        Assert.Equal(3 + 2 * 2500, lines.Length);
        Assert.True(File.Exists("Maps/Miniatures/New Map1.png"));
        Assert.Equal("maps: New Map1.txt*", screen[1]);

        // Renaming and saving again keeps id 1: the New Map1 files are replaced by Arena1, not
        // added beside them.
        screen = Screen("send Settings UpdateName Arena", "send Map SaveMap");
        Assert.False(File.Exists("Maps/New Map1.txt"));
        Assert.False(File.Exists("Maps/Miniatures/New Map1.png"));
        Assert.Equal("maps: Arena1.txt*", screen[1]);

        // With saveAsCopy on, the save takes the next id, 2, and leaves Arena1 in place.
        screen = Screen("send Settings set_saveAsCopy true", "send Map SaveMap");
        Assert.True(File.Exists("Maps/Arena1.txt"));
        Assert.True(File.Exists("Maps/Arena2.txt"));
        Assert.Equal("maps: Arena1.txt* Arena2.txt*", screen[1]);
    }

    [Fact]
    public void PressingAMapButtonLoadsItInConsultMode()
    {
        Assert.Equal('.', Cell(Screen("over 10 10", "click 0", "send Map SaveMap", "send Map NewMap"), 10, 10));
        string[] screen = Screen("press New Map1.txt");
        Assert.Equal('#', Cell(screen, 10, 10));
        Assert.Contains(" edit off ", screen[0]);
    }

    [Fact]
    public void DeleteRemovesTheFilesAndTheButton()
    {
        // Deleting a map that was never saved removes nothing and shows the menu.
        Assert.Contains(" menu ShowMenu", Screen("send Map DeleteThisMap")[0]);
        string[] screen = Screen("send Map SaveMap", "press New Map1.txt", "send Map DeleteThisMap");
        Assert.False(File.Exists("Maps/New Map1.txt"));
        Assert.False(File.Exists("Maps/Miniatures/New Map1.png"));
        Assert.Equal("maps:", screen[1]);
    }

    [Fact]
    public void SearchShowsOnlyTheMapsWhoseNameHoldsTheText()
    {
        File.WriteAllText("Maps/Arena1.txt", "1\nArena\n45\n");
        File.WriteAllText("Maps/Bravo2.txt", "2\nBravo\n45\n");
        Commands.Start();
        // The lowercase "are" still matches "Arena", so the test expects the search to ignore
        // case; Bravo2 is hidden.
        Assert.Equal("maps: Arena1.txt", Screen("send MapScroll2 ShearchMap are")[1]);
    }

    [Fact]
    public void NewMapGivesTheDefaultMapAgain()
    {
        string[] screen = Screen("over 10 10", "click 0", "send Settings UpdateName Arena", "send Map SaveMap", "press Arena1.txt", "send Map NewMap");
        Assert.StartsWith("map \"New Map\" size 45 ", screen[0]);
        Assert.Equal(2025, Count(screen, '.'));
        Assert.Equal(2, Map.MapID);
    }

    [Fact]
    public void TheWheelZoomsWithinItsBounds()
    {
        // At size 10, a scroll of 0.1 zooms in to 9 and -0.1 zooms back out to 10. At the bounds,
        // 25 and 5, a scroll that would pass them leaves the size unchanged.
        Screen("wait 1.3", "send MainCamera SetZoom 10", "scroll 0.1");
        Assert.Equal(9f, Camera.main.orthographicSize, 3);
        Screen("scroll -0.1");
        Assert.Equal(10f, Camera.main.orthographicSize, 3);
        Screen("send MainCamera SetZoom 25", "scroll -0.1");
        Assert.Equal(25f, Camera.main.orthographicSize, 3);
        Screen("send MainCamera SetZoom 5", "scroll 0.1");
        Assert.Equal(5f, Camera.main.orthographicSize, 3);
    }

    [Fact]
    public void TheMenuHidesAndItsCanvasRemovesTheTileCursor()
    {
        Assert.EndsWith(" menu HideSettings", Screen("press CloseIcon")[0]);
        Screen("over 10 10");
        // Hovering a cell creates the tile cursor; entering MenuCanvas must destroy it.
        Assert.True(GameObject.Find("Cursor(Clone)"));
        Screen("enter MenuCanvas");
        Assert.False(GameObject.Find("Cursor(Clone)"));
    }

    [Fact]
    public void APreviewDrawsASavedMapWithItsMiniatureAndOpensIt()
    {
        Screen("over 15 15", "click 0", "send Settings UpdateName Arena", "send Map SaveMap", "send Map NewMap");
        // "walls 1" is the single wall placed at 15,15, and "sprite yes" means the miniature saved
        // with the map was found.
        Assert.Contains("preview Arena1 tiles 361 walls 1 sprite yes", Screen("preview Arena1"));
        string[] screen = Screen("send Preview LoadMap");
        Assert.StartsWith("map \"Arena\"", screen[0]);
        Assert.Equal('#', Cell(screen, 15, 15));
    }

    [Fact]
    public void AnEmptyMapReplacesTheTilesWithItsCentredRectangle()
    {
        // A 20 × 30 rectangle centred in the 50 × 50 grid starts at x = (50 - 20) / 2 = 15 and z =
        // (50 - 30) / 2 = 10. It ends at 34,39, so 35,39 is outside it, and 20 × 30 = 600 cells
        // are ground. All 2500 tiles stay children of Map, and the size shown is the larger side,
        // 30.
        string[] screen = Screen("send Map CreateEmptyMap 20 30 0 0");
        Assert.Equal(600, Count(screen, '.'));
        Assert.Equal('.', Cell(screen, 15, 10));
        Assert.Equal('.', Cell(screen, 34, 39));
        Assert.Equal(' ', Cell(screen, 35, 39));
        Assert.Equal(2500, GameObject.Find("Map").transform.childCount);
        Assert.Contains(" size 30 ", screen[0]);
    }
}
