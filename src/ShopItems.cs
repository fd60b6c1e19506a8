/*
 * Marks a clickable shop item with the index passed to Shop.ShowInfo.
 */
using UnityEngine;

public class ShopItems : MonoBehaviour
{

    public int number;
}
