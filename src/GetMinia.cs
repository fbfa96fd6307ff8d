/*
 * Loads a map's thumbnail from ./Maps/Miniatures, using the FileName held by the parent's
 * MapFunctions, and shows it on this object's Image.
 */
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

        if (System.IO.File.Exists(MapURL))
        {
            // LoadImage resizes this 2×2 texture to the PNG's real size.
            Texture2D texture = new Texture2D(2, 2);
            texture.LoadImage(System.IO.File.ReadAllBytes(MapURL));
            MapSprite = Sprite.Create(texture, new Rect(0, 0, texture.width, texture.height), Vector2.zero);
        }

        // If the file does not exist, MapSprite keeps whatever value it already had.
        GetComponent<Image>().sprite = MapSprite;
    }

    // Update is called once per frame
    void Update()
    {

    }
}
