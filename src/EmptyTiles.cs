using UnityEngine;

public class EmptyTiles : MonoBehaviour
{
    public GameObject EmptyTile;

    // Start is called before the first frame update
    void Start()
    {
        // Fills a 125 by 125 square, from -40 to 84 on both axes, 0.4 below the map plane.
        int i = -40;
        int j = -40;
        while (i < 85)
        {
            while (j < 85)
            {
                Instantiate(EmptyTile, new Vector3(i, -0.4f, j), Quaternion.identity, gameObject.transform);
                j++;
            }
            j = -40;
            i++;
        }
    }

    // Update is called once per frame
    void Update()
    {
        
    }
}
