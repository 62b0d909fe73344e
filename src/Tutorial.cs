/*
 * Shows one pointer at a time: NextPointer activates the pointer at index and hides the rest, and
 * Awake records the instance.
 */
using UnityEngine;

public class Tutorial : MonoBehaviour
{
    public static Tutorial Instance;

    public int index;

    [SerializeField]
    private GameObject[] pointers;

    private void Awake()
    {
        Instance = this;
    }

    public void NextPointer()
    {
        for (int i = 0; i < pointers.Length; i++)
        {
            pointers[i].SetActive(i == index);
        }
    }
}
