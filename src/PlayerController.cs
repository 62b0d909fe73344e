/*
 * Holds only the cursor sprite, which scene setup fills by field name.
 */
using UnityEngine;

public class PlayerController : MonoBehaviour
{
    public UISprite cursor;
}
