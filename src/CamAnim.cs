/*
 * Drives the menu camera from left clicks: each click casts a ray from the mouse position and, by
 * the tag or component of the collider hit, starts the play animation, opens or closes the shop
 * item view, opens or closes the ad offer, quits, or asks Shop to show an item. The ad offer state
 * lives in showingAdOffer and is drawn by OnGUI, while Shop.viewing picks whether a Shop click
 * opens or closes the view. The other public methods hand control between this camera and sOT,
 * reset the run's score and temporary coins, and clear stacked faces.
 */
using UnityEngine;
using UnityEngine.Events;

public class CamAnim : MonoBehaviour
{

    public SpawnOnTap sOT;
    public Animator anim;
    public Shop shop;
    public bool showingAdOffer;
    public GUISkin skin;
    // Use this for initialization
    void Start()
    {
        // Found once at start; the Shop and ShopItems branches of Update need it to be non-null.
        shop = FindObjectOfType<Shop>();
    }

    // Update is called once per frame
    public void Update()
    {
        Ray ray = GetComponent<Camera>().ScreenPointToRay(Input.mousePosition);

        if (Input.GetMouseButtonDown(0))
        {
            RaycastHit hit;
            if (Physics.Raycast(ray, out hit))
            {
                // Tags are tested in order and only the first matching branch runs.
                if (hit.collider.tag == "Play")
                {
                    // Resets speed to 1 so the play animation starts at normal pace even if an
                    // earlier tap left it at 4.
                    GetComponent<Animator>().speed = 1;
                    anim.SetBool("Play", true);
                }
                else if (hit.collider.tag == "Shop")
                {
                    // Three cases: no item view and no offer triggers the shop animation; an open
                    // item view with no offer slides the item back; an open offer is closed and
                    // the shop texts come back.
                    if (!shop.viewing && !showingAdOffer)
                    {
                        anim.SetTrigger("Shop");
                    }
                    else if (shop.viewing && !showingAdOffer)
                    {
                        StartCoroutine(shop.MoveObjToStop());
                        shop.viewing = false;
                    }
                    else if (showingAdOffer)
                    {
                        FindObjectOfType<Shop>().shopInfoBack.SetActive(false);

                        foreach (GameObject g in FindObjectOfType<Shop>().shopTexts)
                        {
                            g.SetActive(true);
                        }

                        showingAdOffer = false;
                    }

                }
                else if(hit.collider.tag == "Advert" && !showingAdOffer)
                {
                    // Opens the offer only when it is closed; the offer reuses Shop's info panel,
                    // hiding the shop texts while it shows.
                    showingAdOffer = true;
                    FindObjectOfType<Shop>().shopInfoBack.SetActive(true);
                    foreach (GameObject g in FindObjectOfType<Shop>().shopTexts)
                    {
                        g.SetActive(false);
                    }
                    FindObjectOfType<Shop>().shopInfoText.text = "+50";

                }
                else if (hit.collider.tag == "Quit")
                {
                    QuitGame();
                }
                else if (hit.collider.GetComponent<ShopItems>() && !shop.viewing)
                {
                    // Runs only while no item is viewed, so just one item is brought forward at a
                    // time.
                    shop.ShowInfo(hit.collider.GetComponent<ShopItems>().number);
                }

            }

            // Checked on every click, even one that hits nothing: a tap during the PlayAnimation
            // or Breh state runs the animator at four times speed, and SetPlaying, StopPlaying or
            // NormalSpeed set it back to 1.
            if (GetComponent<Animator>().GetCurrentAnimatorStateInfo(0).IsName("PlayAnimation"))
            {
                GetComponent<Animator>().speed = 4;
            }
            else if (GetComponent<Animator>().GetCurrentAnimatorStateInfo(0).IsName("Breh"))
            {
                GetComponent<Animator>().speed = 4;
            }
        }
    }


    void OnGUI()
    {
        GUI.skin = skin;
        if (showingAdOffer)
        {
            // Font size follows screen width, e.g. 1080 pixels wide gives 108; this changes the
            // label style of the shared skin asset.
            skin.label.fontSize = Screen.width / 10;
            GUI.Label(new Rect(Screen.width / 2 - Screen.width / 4, Screen.height / 2 - Screen.height / 3.5f, Screen.width / 2, Screen.height / 2), "Watch an ad for 50 coins?");
            // A square button of width/5 per side, right of and below centre: on 1080x1920 it sits
            // at x 648, y 1152, 216 pixels across, the same rectangle as Shop's Accept button.
            if (GUI.Button(new Rect(Screen.width / 2 + Screen.width/10, Screen.height / 2 + Screen.height / 10, Screen.width / 5, Screen.width / 5), string.Empty, "Accept"))
            {
                // Needs a PlayRewardedAd component on this same object.
                GetComponent<PlayRewardedAd>().ShowRewardedAd();
            }
        }
    }


    public void SetPlaying()
    {
        sOT.playing = true;
        // Turns off this camera's view and audio listener for play; StopPlaying turns both back
        // on.
        GetComponent<Camera>().enabled = false;
        GetComponent<AudioListener>().enabled = false;
        GetComponent<Animator>().speed = 1;
    }
    public void StopPlaying()
    {
        sOT.playing = false;
        // Temporary coins from the run are dropped without being banked, and the label is
        // refreshed to match.
        sOT.GetComponent<Score>().tempCoins = 0;
        sOT.GetComponent<Score>().tempText.text = "x " + sOT.GetComponent<Score>().tempCoins;
        // Adding the negative of the current score brings it to 0; the best score stays because
        // ChangeHighScore only ever raises it.
        sOT.GetComponent<Score>().ChangeScore(-sOT.GetComponent<Score>().currentScore);
        GetComponent<Camera>().enabled = true;
        GetComponent<AudioListener>().enabled = true;
        GetComponent<Animator>().SetBool("Play", false);
        GetComponent<Animator>().speed = 1;
    }

    public void RemoveOldShit()
    {
        anim.SetBool("Play", false);
        // Destroys every Faces-tagged object whose Faces component is not marked bottom; tagged
        // objects without a Faces component stay.
        foreach (GameObject g in GameObject.FindGameObjectsWithTag("Faces"))
        {
            if (g.GetComponent<Faces>() && !g.GetComponent<Faces>().bottom)
            {
                Destroy(g);
            }
        }
        sOT.bottomObj.position = sOT.bottomStartPos;
        // Places sOT at a fixed offset above the reset bottom object's local position.
        sOT.transform.position = sOT.bottomObj.localPosition + new Vector3(0, 1.595f, 0.6760001f);
        sOT.GetComponent<Animator>().SetBool("Dead", false);
        sOT.dead = false;
        sOT.canRestart = false;
    }

    public void NormalSpeed()
    {
        GetComponent<Animator>().speed = 1;
    }

    public void Trigger()
    {
        anim.SetBool("Play", true);
    }
    public void QuitGame()
    {
        Application.Quit();
    }
}
