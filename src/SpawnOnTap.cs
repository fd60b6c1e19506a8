/*
 * Runs the tap-to-stack loop: a tap ray-cast onto a Faces-tagged collider adds a point, spawns a
 * random block or an armed ice block on top of it, and starts MoveUp to glide this object above
 * it, with moving blocking taps meanwhile. Ice cubes are counted, shown in iceText and saved in
 * PlayerPrefs. Once dead is set, Update starts Restart, which clears the stack; a later tap then
 * plays the other camera's animation.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class SpawnOnTap : MonoBehaviour
{
 Ray myRay;
 RaycastHit hit;

 public List<GameObject> Norm;

 public GameObject ice;

 public bool moving;
 public bool dead;
 public bool playing;
 public int iceBlocks;
 public bool spawnIce;
 public TextMesh iceText;

 public bool canRestart;
 bool restarting;

 public Transform lastPlaced;

 public GameObject otherCam;
 public Transform bottomObj;
 public Vector3 bottomStartPos;

 public int adNum;

 // Start is called before the first frame update
 void Start()
 {
  // The first run starts with five ice cubes and sets the flag; later runs load the saved count.
  if (PlayerPrefs.GetInt("HasPlayedForReal") == 0)
  {
   iceBlocks = 5;
   PlayerPrefs.SetInt("IceCubes", 5);
   PlayerPrefs.SetInt("HasPlayedForReal", 1);
  }
  else if (PlayerPrefs.GetInt("HasPlayedForReal") == 1)
  {
   iceBlocks = PlayerPrefs.GetInt("IceCubes");
  }

  iceText.text = "" + iceBlocks;

  bottomStartPos = bottomObj.position;
 }

 // Update is called once per frame
 void Update()
 {
  if (dead)
  {
   // Both flags are false only until Restart begins, so it starts once per death.
   if (!restarting && !canRestart)
   {
    StartCoroutine(Restart());
   }

   GetComponent<Animator>().SetBool("Dead", true);
  }

  if (Input.GetMouseButtonDown(0))
  {
   myRay = Camera.main.ScreenPointToRay(Input.mousePosition);

   if (!dead && playing)
   {
    if (Physics.Raycast(myRay, out hit))
    {
     if (!moving && (hit.collider.gameObject.layer != 8 && hit.collider.tag == "Faces"))
     {
      GetComponent<Score>().ChangeScore(1);
      if (!spawnIce)
      {
       // The hit point is raised by the hit collider's half height; for a collider 1 unit tall
       // that is 0.5.
       GameObject newObj = Instantiate(Norm[Random.Range(0, Norm.Count)], hit.point + new Vector3(0, hit.collider.bounds.extents.y, 0), Quaternion.identity);
       lastPlaced = newObj.transform;

       GetComponent<Score>().ChangeTempCoins();
      }
      else if (spawnIce)
      {
       GameObject newObj = Instantiate(ice, hit.point + new Vector3(0, hit.collider.bounds.extents.y, 0), Quaternion.identity);
       newObj.GetComponent<Faces>().freeze = true;
       lastPlaced = newObj.transform;

       iceBlocks--;
       PlayerPrefs.SetInt("IceCubes", iceBlocks);
       spawnIce = false;
       iceText.text = "" + iceBlocks;

       transform.GetComponentInChildren<IceyCube>().ChangeFace(1);

       StartCoroutine(GetComponent<Score>().BankTempCoins());
      }


      StartCoroutine(MoveUp());
     }
     else if (hit.collider.gameObject.layer == 8 && hit.collider.tag == "Ice" && iceBlocks > 0)
     {
      spawnIce = true;
      transform.GetComponentInChildren<IceyCube>().ChangeFace(0);
     }
    }
   }
   else if (dead && canRestart)
   {
    otherCam.GetComponent<Animator>().Play("Breh");
   }
  }
 }

 public GameObject deathPrefab;

 IEnumerator Restart()
 {
  restarting = true;
  adNum++;

  // A default ad plays on every third death, then the counter resets.
  if (adNum >= 3)
  {
   GetComponent<Ads>().ShowAd();
   adNum = 0;
  }

  foreach (GameObject t in GameObject.FindGameObjectsWithTag("Faces"))
  {
   // Placed blocks without a Rigidbody are destroyed; the base block, matched by name, gets a
   // dynamic Rigidbody, also handed to its Faces component, and a random color.
   if ((!t.GetComponent<Rigidbody>()) && (t.name != bottomObj.name))
   {
    if (deathPrefab != null)
    {
     Instantiate(deathPrefab, t.transform.position, t.transform.rotation);
    }

    Destroy(t);
   }
   else if (t.name == bottomObj.name)
   {

    t.AddComponent<Rigidbody>();
    t.GetComponent<Faces>().rB = t.GetComponent<Rigidbody>();
    t.GetComponent<Rigidbody>().isKinematic = false;
    t.GetComponent<Renderer>().material.color = new Color(Random.value, Random.value, Random.value, 1.0f);
   }
  }

  yield return new WaitForSecondsRealtime(1.0f);

  canRestart = true;
  restarting = false;
 }

 IEnumerator MoveUp()
 {
  moving = true;

  float moveTime = 0.4f;
  float elapsedTime = 0.0f;

  Vector3 startPos = this.transform.position;
  Vector3 endPos = lastPlaced.localPosition + new Vector3(0, 1.595f, 0.6760001f);

  while (elapsedTime < moveTime)
  {
   transform.position = Vector3.Lerp(startPos, endPos, (elapsedTime / moveTime));
   elapsedTime += Time.deltaTime;
   yield return null;
  }

  // Recomputed after the loop so the final snap follows the block if it moved during the glide.
  endPos = lastPlaced.localPosition + new Vector3(0, 1.595f, 0.6760001f);
  transform.position = endPos;

  moving = false;
 }
}
