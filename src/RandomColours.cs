/*
 * Picks one random opaque colour at start and applies it to every child renderer.
 */
using UnityEngine;

public class RandomColours : MonoBehaviour
{
    // Use this for initialization
    void Start()
    {

        Color col = new Color(Random.value, Random.value, Random.value, 1);
        foreach (Renderer r in transform.GetComponentsInChildren<Renderer>())
        {
            r.material.color = col;
        }
    }
}
