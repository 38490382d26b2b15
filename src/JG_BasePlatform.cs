using UnityEngine;

/// <summary>
/// Both Unity messages are empty; Update is still called every frame while enabled.
/// </summary>
public class JG_BasePlatform : MonoBehaviour
{
    // Start is called before the first frame update
    void Start()
    {
        
    }

    // Update is called once per frame
    void Update()
    {
        
    }
}
