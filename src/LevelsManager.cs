/*
 * Runs the level selection menu. Start loads the level icons in name order, binds the grid
 * buttons, and selects the first level. Grid children below InicializeLevel.OpenedLvl are enabled,
 * and medals come from InicializeLevel.Rates. SelectLevel stores the chosen child's sibling index
 * in the static levelID and sets IsTutorial only for the first child. Both values persist into the
 * Game scene, where other scripts read them. The grid order, icon order, and the Times, Jokes and
 * Rates arrays all share that index.
 */
using UnityEngine;
using System.Linq;

public class LevelsManager : MonoBehaviour
{
    [SerializeField]
    private UIGrid grid;

    [SerializeField]
    private GameObject startGame;
    [SerializeField]
    private GameObject close;

    [SerializeField]
    private UILabel name;
    [SerializeField]
    private UILabel description;
    [SerializeField]
    private UILabel results;
    [SerializeField]
    private UILabel time;
    [SerializeField]
    private UISprite rank;

    [SerializeField]
    private UI2DSprite icon;

    /// <summary>
    /// Sorted by asset name so that icons[i] matches grid child i; the names must sort in the grid
    /// order.
    /// </summary>
    private Sprite[] icons;

    /// <summary>
    /// Static, so they persist across scene loads into the Game scene.
    /// </summary>
    public static int levelID { get; set; }
    public static bool IsTutorial { get; set; }

    private void OnEnable()
    {
        // Re-lays the grid each time the menu is shown.
        grid.Reposition();
    }

    private void Start()
    {
        UIEventListener.Get(startGame).onClick += StartGameButton;
        UIEventListener.Get(close).onClick += CloseButton;

        icons = Resources.LoadAll<Sprite>("LevelIcon");

        icons = icons.OrderBy(ic => ic.name).ToArray();

        InicializeGrid();

        // Starts with the first child, which also sets IsTutorial to true.
        SelectLevel(grid.GetChild(0).gameObject);
    }

    private void StartGameButton(GameObject go)
    {
        // levelID and IsTutorial were already set by SelectLevel before this scene load.
        InicializeLevel.Instance.start.Play();
        Application.LoadLevel("Game");
    }

    private void CloseButton(GameObject go)
    {
        InicializeLevel.Instance.click.Play();
        gameObject.SetActive(false);
    }

    private void BuyFullVersion(GameObject go)
    {
        Application.OpenURL("https://play.google.com/store/apps/details?id=com.bradeza.neighbormrangrysfull");
    }

    #region GameMethods

    private void ChangeInfo(LevelInfo info)
    {
        // The best time is stored in seconds and shown as m:ss; for example, 75 seconds formats as
        // "1:15".
        System.DateTime dt = System.DateTime.MinValue.AddSeconds(InicializeLevel.Times[levelID]);

        Debug.Log(dt.ToString("m:ss"));
        Debug.Log(InicializeLevel.Times[levelID]);

        name.text = Localization.Get(info.name);
        description.text = Localization.Get(info.description);
        time.text = info.time;
        // Fills the localized format with the jokes earned, the target jokes from LevelInfo, and
        // the best time.
        results.text = string.Format(Localization.Get("Results"), InicializeLevel.Jokes[levelID], info.jokes, dt.ToString("m:ss"));
    }

    private void InicializeGrid()
    {
        for (int i = 0; i < 4; i++)
        {
            // Only the first four children get SelectLevel. The child named Buy_Full opens the
            // store page instead.
            UIEventListener.Get(grid.GetChild(i).gameObject).onClick += SelectLevel;
        }

        UIEventListener.Get(grid.transform.Find("Buy_Full").gameObject).onClick += BuyFullVersion;

        for (int i = 0; i < grid.transform.childCount; i++)
        {
            // For example, with OpenedLvl at 2, children 0 and 1 are enabled with white icons and
            // children 2 and 3 are disabled and grey.
            if (i < InicializeLevel.OpenedLvl)
            {
                grid.GetChildList()[i].GetComponent<UIButton>().isEnabled = true;
                grid.GetChildList()[i].Find("Icon").GetComponent<UI2DSprite>().color = Color.white;
            }
            else
            {
                if (i < 4)
                    grid.GetChildList()[i].GetComponent<UIButton>().isEnabled = false;

                grid.GetChildList()[i].Find("Icon").GetComponent<UI2DSprite>().color = Color.grey;
            }

            // Runs after any greying of the current child, so the Buy_Full icon stays white.
            grid.transform.Find("Buy_Full/Icon").GetComponent<UI2DSprite>().color = Color.white;

            // Children beyond the length of Rates keep their medal as it is; 0 hides the medal and
            // 1 to 3 show bronze, silver and gold.
            if (i < InicializeLevel.Rates.Length)
            {
                switch (InicializeLevel.Rates[i])
                {
                    case 0:
                        grid.GetChildList()[i].Find("Rank").GetComponent<UISprite>().enabled = false;
                        break;
                    case 1:
                        grid.GetChildList()[i].Find("Rank").GetComponent<UISprite>().spriteName = "medal_bronze";
                        grid.GetChildList()[i].Find("Rank").GetComponent<UISprite>().enabled = true;
                        break;
                    case 2:
                        grid.GetChildList()[i].Find("Rank").GetComponent<UISprite>().spriteName = "medal_silver";
                        grid.GetChildList()[i].Find("Rank").GetComponent<UISprite>().enabled = true;
                        break;
                    case 3:
                        grid.GetChildList()[i].Find("Rank").GetComponent<UISprite>().spriteName = "medal_gold";
                        grid.GetChildList()[i].Find("Rank").GetComponent<UISprite>().enabled = true;
                        break;
                }
            }
        }
    }

    private void SelectLevel(GameObject go)
    {
        InicializeLevel.Instance.click.Play();

        // The sibling index becomes the level ID, so the grid order must match the level
        // numbering.
        levelID = go.transform.GetSiblingIndex();
        icon.sprite2D = icons[levelID];

        // Values outside 0 to 3 leave the medal as it was.
        switch (InicializeLevel.Rates[levelID])
        {
            case 0:
                rank.enabled = false;
                break;
            case 1:
                rank.spriteName = "medal_bronze";
                rank.enabled = true;
                break;
            case 2:
                rank.spriteName = "medal_silver";
                rank.enabled = true;
                break;
            case 3:
                rank.spriteName = "medal_gold";
                rank.enabled = true;
                break;
        }

        if (go.transform.GetSiblingIndex() == 0)
            IsTutorial = true;
        else
            IsTutorial = false;

        ChangeInfo(go.GetComponent<LevelInfo>());
    }

    #endregion
}
