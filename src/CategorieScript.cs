/*
 * Plays the CategorieShowHide clip on start, and lets callers freeze that clip by setting its
 * speed to 0 or let it run on by setting its speed to 1.
 */
using UnityEngine;

public class CategorieScript : MonoBehaviour
{
    public int state;
    private Animation Anim;

    // Start is called before the first frame update
    void Start()
    {
        Anim = gameObject.GetComponent<Animation>();
        Anim.Play("CategorieShowHide");
    }

    public void Hide()
    {
        Anim["CategorieShowHide"].speed = 1f;
    }

    public void Developp()
    {
        Anim["CategorieShowHide"].speed = 1f;
    }

    public void ShowSettings()
    {
    }

    public void Pause()
    {
        Anim["CategorieShowHide"].speed = 0f;
    }
}
