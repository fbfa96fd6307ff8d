using UnityEngine;
using UnityEngine.EventSystems;

public class CloseIcon : EventTrigger
{
    public Animator MenuAnimator;

    // Start is called before the first frame update
    void Start()
    {
        MenuAnimator = GameObject.Find("Menu").GetComponent<Animator>();
    }

    // Update is called once per frame
    void Update()
    {

    }

    private void OnMouseDown()
    {
        Debug.Log("Test");
    }

    public override void OnPointerDown(PointerEventData data)
    {
        Debug.Log("Click");
        // Both triggers go to the same Menu animator, so one click closes the menu and the
        // settings panel together.
        MenuAnimator.SetTrigger("HideMenu");
        MenuAnimator.SetTrigger("HideSettings");
    }
}
