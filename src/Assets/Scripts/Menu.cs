using UnityEngine;

/// <summary>
/// Every frame, logs the name of the collider under the mouse as seen from UICamera, or "no ray".
/// </summary>
public class Menu : MonoBehaviour
{
    public bool state = false;
    Animation Anim;
    public Ray ray;
    public RaycastHit hit;
    // Start is called before the first frame update
    void Start()
    {
        Anim = this.GetComponent<Animation>();
    }
    // Update is called once per frame
    void Update()
    {
        // Looked up by name every frame. This throws if no "UICamera" object exists.
        Camera uiCamera = GameObject.Find("UICamera").GetComponent<Camera>();
        ray = uiCamera.ScreenPointToRay(Input.mousePosition);
        if (Physics.Raycast(ray, out hit))
        {
            Debug.Log(hit.collider.name);
        }
        else
        {
            Debug.Log("no ray");
        }
    }
}
