/*
 * Holds the Items value that one inventory grid entry stands for.
 */
using UnityEngine;

public class Item : MonoBehaviour
{
    public Items CurrentItem { get; set; }
}
