using UnityEngine;

public class obstacles : MonoBehaviour
{

    /// <summary>
    /// 50x50 grid, the same size as the map. It is null until Start runs.
    /// </summary>
    public GameObject[,] Obstacles;
    // Start is called before the first frame update
    void Start()
    {
        Obstacles = new GameObject[50, 50];
    }

    // Update is called once per frame
    void Update()
    {

    }
}
