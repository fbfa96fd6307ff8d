using UnityEngine;
using UnityEngine.EventSystems;

// Load the content of maps on ButtonClick
public class LoadMapButton : MonoBehaviour, IPointerEnterHandler, IPointerExitHandler, IPointerDownHandler
{
    private Animation Anim;
    public int MapID;
    public string MapName;
    public string MapPath;
    public string ImagePath;
    /// <summary>
    /// true means the hover animation is shown. Enter and exit only play a clip when this flips, so
    /// repeated events don't restart it.
    /// </summary>
    public bool state = true;

    // Start is called before the first frame update
    void Start()
    {
        Anim = GetComponent<Animation>();
    }


    // Update is called once per frame
    void Update()
    {


    }

    public void OnPointerDown(PointerEventData eventData)
    {
        GameObject.Find("Menu").GetComponent<Animator>().SetTrigger("ShowMenu");
        GameObject.Find("Map").GetComponent<IdleScript>().LoadMap(MapPath);

        // We go back in consult for consulting map
        GameObject.Find("Settings").GetComponent<Settings>().SetEditMod(false);
        // Links the loaded map to this button, so a later rename or delete acts on this list
        // entry.
        GameObject.Find("Map").GetComponent<IdleScript>().ButtonRef = this;
    }

    public void OnPointerEnter(PointerEventData eventData) // Mouse Enter
    {
        if (!state)
        {
            state = true;
            Anim.Play("MapButton");
        }
    }

    public void OnPointerExit(PointerEventData eventData) // Mouse Exit
    {
        if (state)
        {
            state = false;
            Anim.Play("DeselectMapButton");
        }
    }
}
