using UnityEngine;
using UnityEngine.EventSystems;

public class CursorHoverPointor : MonoBehaviour, IPointerEnterHandler, IPointerExitHandler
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

    public void OnPointerEnter(PointerEventData eventData)   // mouse enter
    {
        // The hotspot sits 7 pixels right of the texture's top-left corner; exit restores the
        // system default cursor.
        Cursor.SetCursor(cursorPointer, new Vector2(7.0f, 0.0f), CursorMode.Auto);
    }

    public void OnPointerExit(PointerEventData eventData)   // mouse exit
    {
        Cursor.SetCursor(null, Vector2.zero, CursorMode.Auto);
    }
}
