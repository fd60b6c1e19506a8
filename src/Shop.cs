/*
 * Runs the in-scene shop: ShowInfo slides the chosen item in front of cam, hides the shop texts
 * and shows its price; OnGUI then draws Accept, plus quantity arrows for item 0, and Buy charges
 * coins and slides the item back through MoveObjToStop. Item 0 is a stackable ice-cube purchase
 * saved under IceCubes; other items are one-time unlocks saved under their names entry and added
 * to SpawnOnTap's Norm list. Start adds prefabs 1 to 5 whose fixed PlayerPrefs keys equal 1. The
 * index i is shared by every method and indexes names, prices, objects and objPrefabs in parallel.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class Shop : MonoBehaviour
{

    public string[] names;

    public int[] prices;

    public Transform cam;

    public Transform[] objects;

    public int amount;

    public int i;

    public bool moving;

    public bool viewing;

    /// <summary>
    /// The item's position before it was shown; MoveObjToStop returns it here, so it holds a valid
    /// value only after MoveObjToView has run.
    /// </summary>
    Vector3 itemStartPos;

    public GameObject[] objPrefabs;
    public GUISkin skin;

    public GameObject[] shopTexts;
    public GameObject shopInfoBack;
    public TextMesh shopInfoText;

    // Use this for initialization
    void Start()
    {
        if (PlayerPrefs.GetInt("Monacle") == 1)
        {
            FindObjectOfType<SpawnOnTap>().Norm.Add(objPrefabs[1]);
        }
        if (PlayerPrefs.GetInt("RedNose") == 1)
        {
            FindObjectOfType<SpawnOnTap>().Norm.Add(objPrefabs[2]);
        }
        if (PlayerPrefs.GetInt("TopHat") == 1)
        {
            FindObjectOfType<SpawnOnTap>().Norm.Add(objPrefabs[3]);
        }
        if (PlayerPrefs.GetInt("Glasses") == 1)
        {
            FindObjectOfType<SpawnOnTap>().Norm.Add(objPrefabs[4]);
        }
        if (PlayerPrefs.GetInt("Eyebrows") == 1)
        {
            FindObjectOfType<SpawnOnTap>().Norm.Add(objPrefabs[5]);
        }
    }

    public void ShowInfo(int num)
    {
            i = num;
            StartCoroutine(MoveObjToView());
            // Quantity restarts at 1 for each item shown.
            amount = 1;
    }

    IEnumerator MoveObjToView()
    {
        moving = true;
        Vector3 startPos = objects[i].position;
        itemStartPos = startPos;
        // The item stops 2 units in front of the camera.
        Vector3 endPos = cam.position + cam.forward * 2f;
        float elapsedTime = 0;
        float moveTime = .3f;
        // Interpolates over 0.3 seconds of frame time; the final step never reaches t = 1, so the
        // end position is set again after the loop.
        while (elapsedTime < moveTime)
        {
            objects[i].position = Vector3.Lerp(startPos, endPos, (elapsedTime / moveTime));
            elapsedTime += Time.deltaTime;
            yield return null;
        }
        objects[i].position = endPos;
        foreach (GameObject g in shopTexts)
        {
            g.SetActive(false);
        }
        shopInfoBack.SetActive(true);
        shopInfoText.text = "" + prices[i];
        viewing = true;
        moving = false;

    }

    void OnGUI()
    {
        GUI.skin = skin;
        if (viewing)
        {
            // Quantity arrows appear only for item 0, the stackable ice cubes.
            if (i == 0) // amount styff
            {
                
                skin.label.fontSize = Screen.width / 6;
                GUI.Label(new Rect(Screen.width / 2 - Screen.width / 7, Screen.height / 2 + Screen.height / 12, Screen.width / 4, Screen.width / 4), "" + amount);
                if (GUI.Button(new Rect(Screen.width / 2 + Screen.width/6, Screen.height / 2 - Screen.width / 6, Screen.width/4, Screen.width / 4), string.Empty, "Next"))
                {
                    IncreaseAmount();
                }
                if (GUI.Button(new Rect(Screen.width / 2 - Screen.width / 6 - Screen.width/4, Screen.height / 2 - Screen.width/6, Screen.width / 4, Screen.width / 4), string.Empty, "Previous"))
                {
                    DecreaseAmount();
                }
            }
            // Coins are checked only after the button is pressed; with too few, e.g. price 10 and
            // amount 3 needing 30, the press does nothing.
            if (GUI.Button(new Rect(Screen.width / 2 + Screen.width / 10, Screen.height / 2 + Screen.height / 10, Screen.width / 5, Screen.width / 5), string.Empty, "Accept") && FindObjectOfType<Score>().coins >= prices[i] * amount)
            {
                Buy(i);
            }
        }
    }

    void Buy(int objNum)
    {
        StartCoroutine(MoveObjToStop());
        if (i == 0)
        {
            // The new total is saved first and then read back, e.g. 4 held plus 3 bought stores 7.
            PlayerPrefs.SetInt("IceCubes", FindObjectOfType<SpawnOnTap>().iceBlocks + amount);
            FindObjectOfType<SpawnOnTap>().iceBlocks = PlayerPrefs.GetInt("IceCubes");
            FindObjectOfType<SpawnOnTap>().iceText.text = "" + FindObjectOfType<SpawnOnTap>().iceBlocks;
            FindObjectOfType<Score>().ChangeCoins(-(prices[i] * amount));
        }
        else if (PlayerPrefs.GetInt(names[i]) < 1)
        {
            // Reached only while the stored value is below 1, so an item already owned is not
            // charged again, though it still slides back.
            PlayerPrefs.SetInt(names[i], PlayerPrefs.GetInt(names[i]) + amount);

            // The Contains check keeps a prefab that Start already added from being added twice.
            if (i >= 1 && !FindObjectOfType<SpawnOnTap>().Norm.Contains(objPrefabs[i]))
            {
                FindObjectOfType<SpawnOnTap>().Norm.Add(objPrefabs[i]);
            }
            FindObjectOfType<Score>().ChangeCoins(-(prices[i] * amount));
        }
    }

    public IEnumerator MoveObjToStop()
    {
        moving = true;
        // Clearing viewing at once makes OnGUI stop drawing the buttons before the slide finishes.
        viewing = false;
        foreach (GameObject g in shopTexts)
        {
            g.SetActive(true);
        }
        shopInfoBack.SetActive(false);
        shopInfoText.text = "";
        float elapsedTime = 0;
        Vector3 startPos = objects[i].position;
        Vector3 endPos = itemStartPos;
        float moveTime = 0.3f;
        while (elapsedTime < moveTime)
        {
            objects[i].position = Vector3.Lerp(startPos, endPos, (elapsedTime / moveTime));
            elapsedTime += Time.deltaTime;
            yield return null;
        }
        objects[i].position = endPos;
        moving = false;
    }

    public void IncreaseAmount()
    {
        // Only item 0 can go above 1, and there is no upper limit.
        if (i < 1)
        {
            amount++;
            shopInfoText.text = "" + prices[i] * amount;
        }
    }

    public void DecreaseAmount()
    {
        // Quantity never goes below 1.
        if (amount > 1)
        {
            amount--;
            shopInfoText.text = "" + prices[i] * amount;
        }
    }
}
