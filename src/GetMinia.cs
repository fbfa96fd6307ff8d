using UnityEngine;
using UnityEngine.UI;

public class GetMinia : MonoBehaviour
{
    private string MapURL;
    public Texture MapTexture;
    public Sprite MapSprite;

    // Start is called before the first frame update
    void Start()
    {
        Debug.Log("sprite");
        MapURL = "./Maps/Miniatures/" + transform.parent.GetComponent<MapFunctions>().FileName + ".png";

        MapSprite = Resources.Load<Sprite>(MapURL);

        GetComponent<Image>().sprite = MapSprite;
    }

    // Update is called once per frame
    void Update()
    {

    }
}
