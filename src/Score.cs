/*
 * Keeps the current height score, the best score and the coin total, saving the best score and
 * coins to PlayerPrefs and showing each on TextMesh labels. Coins picked up during a run stay in
 * tempCoins until BankTempCoins moves them one at a time into the saved total.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class Score : MonoBehaviour
{

    public int currentScore;

    public int tempCoins;

    public TextMesh tempText;

    public int highestScore;

    public int coins = 1;

    public TextMesh current;
    public TextMesh highest;

    public TextMesh[] coinText;

    public GameObject collectCoiny;
    // Use this for initialization
    void Start()
    {
        // A missing PlayerPrefs key reads as 0, so on first launch best and coins start at 0,
        // replacing the field default of 1.
        highestScore = PlayerPrefs.GetInt("HighestScore");
        ChangeScore(0);
        coins = PlayerPrefs.GetInt("Coins");
        ChangeCoins(0);
    }

    public void ChangeCoins(int i)
    {
        coins += i;
        foreach (TextMesh t in coinText)
        {
            t.text = "x " + coins;
        }
        PlayerPrefs.SetInt("Coins", coins);
    }

    public void ChangeTempCoins()
    {
        tempCoins += 1;
        tempText.text = "x " + tempCoins;
    }

    public IEnumerator BankTempCoins()
    {
        // Spreads banking over about 0.4 seconds in total, e.g. 8 coins wait 0.05 s each; with 0
        // coins the loop never runs.
        var delay = 0.4f / tempCoins;
        while (tempCoins > 0)
        {
            yield return new WaitForSecondsRealtime(delay);
            GetComponent<AudioSource>().Play();
            // Needs a SpawnOnTap on this same object; the coin effect appears just above its
            // lastPlaced block.
            GameObject.Instantiate(collectCoiny, GetComponent<SpawnOnTap>().lastPlaced.position + new Vector3(0 - 0.003f, 0.35f, 0), Quaternion.identity);
            ChangeCoins(1);
            tempCoins -= 1;
            tempText.text = "x " + tempCoins;
        }
    }
    public void ChangeScore(int i)
    {
        currentScore += i;
        ChangeHighScore();
        current.text = "Height: " + currentScore;
    }

    public void ChangeHighScore()
    {
        if (currentScore > highestScore)
        {
            highestScore = currentScore;
        }
        // Saved on every score change, then read back to set the label.
        PlayerPrefs.SetInt("HighestScore", highestScore);
        highest.text = "Best: " + PlayerPrefs.GetInt("HighestScore");
    }
}
