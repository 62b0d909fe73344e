/*
 * Runs the backpack inventory: a widget that widens and narrows, holding a grid of item icons. A
 * bag click toggles it between 40 pixels and a width taken from its right anchor. An item click
 * uses two steps: the first click shows the item's description in cyan, and a second click on the
 * same item turns it green and sets Selected. AddItem and RemoveItem create and destroy grid
 * children by Items value, and that value indexes both the descriptions and spriteNames arrays. In
 * tutorial mode, set by LevelsManager, specific clicks move Tutorial.Instance.index forward one
 * step.
 */
using UnityEngine;

public class Inventory : MonoBehaviour
{
    /// <summary>
    /// Set in Awake, so the latest instance wins.
    /// </summary>
    public static Inventory Instance;

    [SerializeField]
    private UIGrid grid;
    [SerializeField]
    private UISprite bag;
    [SerializeField]
    private UIWidget inventory;
    [SerializeField]
    private GameObject help;
    [SerializeField]
    private UILabel description;

    /// <summary>
    /// selectedItem is the item clicked once, and it is cleared when the bag closes. Selected turns
    /// true on a second click on that same item.
    /// </summary>
    public GameObject selectedItem;
    public GameObject itemPrefab;

    /// <summary>
    /// Looked up only outside the tutorial, and every use checks IsTutorial first.
    /// </summary>
    private PlayerController player;

    public bool Selected { get; set; }

    /// <summary>
    /// Localization keys indexed by (int)Items. There must be one key per enum value, in enum
    /// order.
    /// </summary>
    private string[] descriptions = new string[]
    {
        "Item_1_Description",
        "Item_2_Description",
        "Item_3_Description",
        "Item_4_Description",
        "Item_5_Description",
        "Item_6_Description",
        "Item_7_Description",
        "Item_8_Description",
        "Item_9_Description",
        "Item_10_Description",
        "Item_11_Description",
        "Item_12_Description",
        "Item_13_Description"
    };

    /// <summary>
    /// Sprite names indexed by (int)Items, in the same order as descriptions.
    /// </summary>
    private string[] spriteNames = new string[]
    {
        "nails",
        "egg",
        "banana peel",
        "key",
        "fork",
        "laxative",
        "screwdriver" ,
        "cottage cheese",
        "scissors",
        "jar_of_chili",
        "ammunition",
        "butter",
        "mousetrap"
    };

    private void Awake()
    {
        Instance = this;
    }

    private void Start()
    {
        if(!LevelsManager.IsTutorial)
            player = FindObjectOfType<PlayerController>();
        UIEventListener.Get(bag.gameObject).onClick += BagOpen;
        GridInicialize();
    }

    /// <summary>
    /// A null or destroyed go only opens a closed bag. A real object toggles the bag between open
    /// and closed.
    /// </summary>
    public void BagOpen(GameObject go)
    {
        InicializeLevel.Instance.click.Play();

        if (!LevelsManager.IsTutorial)
            player.cursor.spriteName = string.Empty;
        if (!go)
        {
            if (bag.spriteName == "backpack")
            {
                Debug.Log("Open inventory");
                bag.spriteName = "backpack open";
                // Widens the widget over one second to the x of its right anchor's first side,
                // truncated to an int.
                TweenWidth.Begin(inventory, 1f, (int)inventory.rightAnchor.GetSides(inventory.transform)[0].x);
            }
        }
        else
        {
            if(bag.spriteName == "backpack open")
            {
                bag.spriteName = "backpack";
                // Narrows the widget back to 40 pixels and also clears the description and any
                // selection.
                TweenWidth.Begin(inventory, 1f, 40);
                help.SetActive(false);
                Selected = false;
                selectedItem = null;

                if (LevelsManager.IsTutorial)
                {
                    // A tutorial close at step 2 moves to step 3, and an open at step 3 moves to
                    // step 4.
                    if(Tutorial.Instance.index == 2)
                    {
                        Tutorial.Instance.index = 3;
                        Tutorial.Instance.NextPointer();
                    }
                }
            }
            else
            {
                bag.spriteName = "backpack open";
                TweenWidth.Begin(inventory, 1f, (int)inventory.rightAnchor.GetSides(inventory.transform)[0].x);

                if (LevelsManager.IsTutorial)
                {
                    if (Tutorial.Instance.index == 3)
                    {
                        Tutorial.Instance.index = 4;
                        Tutorial.Instance.NextPointer();
                    }
                }
            }
        }
    }

    private void SelectItem(GameObject go)
    {
        InicializeLevel.Instance.click.Play();

        if (!LevelsManager.IsTutorial)
            player.cursor.spriteName = string.Empty;

        // A click on the already-chosen item confirms it. Any other item becomes the new choice.
        if (go == selectedItem)
        {
            if (LevelsManager.IsTutorial)
            {
                if (Tutorial.Instance.index == 5)
                {
                    Tutorial.Instance.index = 6;
                    Tutorial.Instance.NextPointer();
                }
            }

            go.GetComponent<UIToggle>().activeSprite.color = Color.green;

            help.SetActive(false);

            Selected = true;
            Debug.Log("Second Click! Some Action...");
        }
        else
        {
            if (LevelsManager.IsTutorial)
            {
                if (Tutorial.Instance.index == 4)
                {
                    Tutorial.Instance.index = 5;
                    Tutorial.Instance.NextPointer();
                }
            }

            go.GetComponent<UIToggle>().activeSprite.color = Color.cyan;

            help.SetActive(true);
            // For example, an item whose CurrentItem is value 3 shows the localized
            // "Item_4_Description".
            description.text = Localization.Get(descriptions[(int)go.GetComponent<Item>().CurrentItem]);
            selectedItem = go;
        }
    }

    #region GameMethods

    private void GridInicialize()
    {
        // Binds only the items already in the grid at Start; AddItem binds the ones added later.
        foreach (Transform item in grid.transform)
        {
            UIEventListener.Get(item.gameObject).onClick += SelectItem;
        }
    }

    public void AddItem(Items item)
    {
        Debug.Log("Add " + item);
        GameObject go = Instantiate(itemPrefab);
        go.transform.SetParent(grid.transform);
        // SetParent keeps the world scale by default, so the local scale is reset to one after
        // parenting.
        go.transform.localScale = Vector3.one;
        go.name = item.ToString();
        go.GetComponent<Item>().CurrentItem = item;
        // The object's name and its sprite both follow the enum value, through spriteNames.
        go.GetComponent<UISprite>().spriteName = spriteNames[(int)item];
        UIEventListener.Get(go).onClick += SelectItem;
        grid.Reposition();
    }

    public void RemoveItem(Items item)
    {
        // Destroys every child that holds this value, not just the first one found.
        foreach (Transform go in grid.transform)
        {
            if (go.GetComponent<Item>().CurrentItem == item)
            {
                Destroy(go.gameObject);
                grid.Reposition();
            }
        }
    }

    #endregion
}
