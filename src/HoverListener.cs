using UnityEngine;
using UnityEngine.EventSystems;

public class HoverListener : MonoBehaviour, IPointerEnterHandler
{
    /// <summary>
    /// Cursors reads this to ignore tile hovers and clicks while the pointer is over UI.
    /// </summary>
    public bool isUIOverride;
    
    // Update is called once per frame
    void Update()
    {
        // Check if We Are Over Any UI Element.
        isUIOverride = EventSystem.current.IsPointerOverGameObject();
    }

    // On Hover do the following... In this case destroy the cursor cube.
    public void OnPointerEnter(PointerEventData eventData)
    {
        if (GameObject.Find("Cursor(Clone)"))
        {
            Destroy(GameObject.Find("Cursor(Clone)"));
        }
    }
}
