using UnityEngine;

/// <summary>
/// Both callbacks are empty, so this component adds no behaviour at runtime.
/// </summary>
public class IgnoreRaycastHOver : MonoBehaviour
{
    void Start()
    {
        
    }

    // Update is called once per frame
    void Update()
    {
        
    }
}
