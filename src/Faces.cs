/*
 * Controls one stacked face block: it gets a random colour unless it is a freeze block, shows one
 * of three expressions based on its Rigidbody's motion, and re-checks every two real-time seconds
 * whether it is standing. A non-bottom block that has touched anything not tagged Faces marks the
 * main camera's SpawnOnTap as dead. When a freeze block hits another Faces object, every
 * Faces-tagged body becomes kinematic and ice-coloured; each such block then shows the shocked
 * face, loses its Rigidbody and schedules DestroyFace.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class Faces : MonoBehaviour
{
    /// <summary>
    /// Needs at least three entries: Update shows index 1 while moving fast or frozen, 0 when still
    /// and standing, and 2 when still and not standing.
    /// </summary>
    public GameObject[] happyShockedAngry;

    private bool canFreeze = true;

    public Rigidbody rB;

    public bool standing;

    public bool onTheFloor;

    public bool bottom;

    public bool freeze;

    public Material iceMat;
    // Use this for initialization
    void Start()
    {
        rB = GetComponent<Rigidbody>();
        if (!freeze)
        {
            GetComponent<Renderer>().material.color = new Color(Random.value, Random.value, Random.value, 1);

        }

        StartCoroutine(CheckIfStanding());
    }

    // Update is called once per frame
    void Update()
    {
        // Once the Rigidbody is destroyed Update does nothing more, so the frozen branch below
        // runs only once.
        if (rB == null)
        {
            return;
        }

        if (!rB.isKinematic)
        {

            // Faster than 1 unit per second counts as moving; the other faces need velocity
            // exactly zero, so slow drifting leaves the current face as it is.
            if (rB.velocity.magnitude > 1f)
            {
                foreach (GameObject g in happyShockedAngry)
                {
                    g.SetActive(false);
                }
                happyShockedAngry[1].SetActive(true);
            }
            else if (rB.velocity == Vector3.zero && standing)
            {
                foreach (GameObject g in happyShockedAngry)
                {
                    g.SetActive(false);
                }
                happyShockedAngry[0].SetActive(true);
            }
            else if (rB.velocity == Vector3.zero && !standing)
            {
                foreach (GameObject g in happyShockedAngry)
                {
                    g.SetActive(false);
                }
                happyShockedAngry[2].SetActive(true);
            }
        }
        else if (rB.isKinematic)
        {
            foreach (GameObject g in happyShockedAngry)
            {
                g.SetActive(false);
            }
            happyShockedAngry[1].SetActive(true);
            // Scheduled only once, because the Rigidbody is destroyed on the next line and Update
            // returns early afterwards.
            Invoke("DestroyFace", 1f);
            Destroy(rB);
        }
    }

    void DestroyFace()
    {
        // Face objects are kept on a block whose name equals bottomObj's name and on freeze
        // blocks.
        if (FindObjectOfType<SpawnOnTap>().bottomObj.name != gameObject.name && !freeze)
        {
            foreach (GameObject g in happyShockedAngry)
            {
                Destroy(g);
            }
            
        }
    }

    /// <summary>
    /// standing is reset to true on each pass, then cleared if this non-bottom block has touched
    /// the floor or the run is already dead.
    /// </summary>
    IEnumerator CheckIfStanding()
    {

        standing = true;
        if (onTheFloor && !bottom)
        {
            standing = false;
            Camera.main.GetComponent<SpawnOnTap>().dead = true;
        }
        else if (Camera.main.GetComponent<SpawnOnTap>().dead)
        {
            standing = false;
        }

        yield return new WaitForSecondsRealtime(2f);

        // Repeats by starting a fresh copy of itself; real-time waiting keeps the two-second cycle
        // independent of time scale.
        StartCoroutine(CheckIfStanding());
    }

    private void OnCollisionEnter(Collision other)
    {
        // canFreeze limits each freeze block to a single freeze of the stack.
        if (other.collider.tag == "Faces" && freeze && canFreeze)
        {
            foreach(GameObject g in GameObject.FindGameObjectsWithTag("Faces"))
            {
                if (g.GetComponent<Rigidbody>())
                {
                    g.GetComponent<Rigidbody>().isKinematic = true;
                    g.GetComponent<Renderer>().material.color = iceMat.color;
                }
            }
            canFreeze = false;
        }
    }

    private void OnCollisionStay(Collision other)
    {
        // Any lasting contact with a non-Faces collider marks a non-bottom block as on the floor;
        // nothing here sets it back to false.
        if (!bottom&& other.collider.tag != "Faces")
        {
            onTheFloor = true;
        }
    }
}
