/*
 * Shows one face from shockedHappy by index and hides all the others.
 */
using UnityEngine;

public class IceyCube : MonoBehaviour
{


    public GameObject[] shockedHappy;
    public void ChangeFace(int i)
    {

        foreach (GameObject g in shockedHappy)
        {
            g.SetActive(false);
        }
        shockedHappy[i].SetActive(true);
    }
}
