using UnityEngine;

public class MapFunctions : MonoBehaviour
{
    public string FileName;

    public GameObject MapRef;

    // Start is called before the first frame update
    void Start()
    {

    }

    // Update is called once per frame
    void Update()
    {

    }

    public void LoadMap()
    {
        // FileName has no extension; .txt is added here, and GetMinia appends .png to the same
        // name.
        MapRef.GetComponent<IdleScript>().LoadMap(FileName + ".txt");
    }
}
