using UnityEngine;

/// <summary>
/// Removes its GameObject one second after Start.
/// </summary>
public class DestroyScript : MonoBehaviour
{
    // Use this for initialization
    void Start()
    {
        Destroy(gameObject, 1f);
    }

    // Update is called once per frame
    void Update()
    {

    }
}
