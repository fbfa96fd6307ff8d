using UnityEngine;
using UnityEngine.EventSystems;

/// <summary>
/// Restores the system cursor whenever the pointer enters this UI element.
/// </summary>
public class ResetCursor : MonoBehaviour, IPointerEnterHandler
{
    // Start is called before the first frame update
    void Start()
    {

    }

    // Update is called once per frame
    void Update()
    {
    }

    public void OnPointerEnter(PointerEventData eventData)
    {
        Cursor.SetCursor(null, Vector2.zero, CursorMode.Auto);
    }
}
