using UnityEngine;

public class MousePointerController : MonoBehaviour
{
    public Texture2D cursorPointer;
    // Start is called before the first frame update
    void Start()
    {
    }

    // Update is called once per frame
    void Update()
    {

    }

    public void SetPointer()
    {
        // The hotspot (7, 0) is the pixel in the texture that acts as the click point.
        Cursor.SetCursor(cursorPointer, new Vector2(7, 0), CursorMode.Auto);
    }
    public void SetCursor()
    {
        // A null texture restores the system cursor.
        Cursor.SetCursor(null, Vector2.zero, CursorMode.Auto);
    }
}
