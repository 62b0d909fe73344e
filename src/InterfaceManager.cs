/*
 * Runs the in-level interface: the pause menu and its settings sub-panel, the tips panel with its
 * hint reveal and in-app tip store, and the end-of-level buttons. Start binds a click handler to
 * each button, binds the store buttons, maps and initialises the OpenIAB products, and subscribes
 * to purchase success. It then applies the saved sound and music state. The state it shares lives
 * in InicializeLevel: the static BonusTips, IsSound, IsMusic, DisableADS and IsLevelMap, plus the
 * instance's click sound and audio mixer. Time.timeScale is 0 while the pause or help panel is
 * open, and each scene load first sets it back to 1. A purchase completes later through
 * PurchaseSucceededEvent, not inside BuyButton.
 */
using OnePF;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class InterfaceManager : MonoBehaviour
{
    /// <summary>
    /// Overwritten by each Awake, so it points at the most recently woken instance.
    /// </summary>
    public static InterfaceManager Instance;

    /// <summary>
    /// Pause-panel buttons; Start binds the click of each one to the handler of the same purpose.
    /// </summary>
    [SerializeField, Header("\t\tPause panel")] private GameObject pausePanel;
    [SerializeField]
    private GameObject pause;
    [SerializeField]
    private GameObject resume;
    [SerializeField]
    private GameObject restart;
    [SerializeField]
    private GameObject settings;
    [SerializeField]
    private GameObject exit;

    /// <summary>
    /// helpPanel is opened by TipsButton and closed by CloseButton; settingsPanel is toggled by
    /// SettingsButton.
    /// </summary>
    [SerializeField, Space(10f)]
    private GameObject helpPanel;
    [SerializeField]
    private GameObject settingsPanel;
    [SerializeField]
    private GameObject tips;
    [SerializeField]
    private GameObject sound;
    [SerializeField]
    private GameObject music;
    /// <summary>
    /// rus, eng and ger share SetLanguage, which picks the language by sibling index, so their
    /// order under the parent must match Localization.knownLanguages.
    /// </summary>
    [SerializeField]
    private GameObject rus;
    [SerializeField]
    private GameObject eng;
    [SerializeField]
    private GameObject ger;

    [SerializeField, Header("\t\tEnd panel")]
    private GameObject replay;
    [SerializeField]
    private GameObject next;
    [SerializeField]
    private GameObject help;

    /// <summary>
    /// Shows the localized "My_Tips" text followed by the current BonusTips count.
    /// </summary>
    [SerializeField]
    private UILabel currentTips;

    /// <summary>
    /// Receives the localized text of each hint that HelpMeButton reveals.
    /// </summary>
    [SerializeField]
    private UILabel tipsLabel;

    /// <summary>
    /// helpMe spends one tip on a hint and tipsStore opens the store; each of them swaps
    /// mainContainer out for its own container.
    /// </summary>
    [SerializeField]
    private GameObject helpMe;
    [SerializeField]
    private GameObject tipsStore;
    [SerializeField]
    private GameObject helpMeContainer;
    [SerializeField]
    private GameObject tipsStoreContainer;
    [SerializeField]
    private GameObject mainContainer;

    /// <summary>
    /// helps holds localization keys for hints, consumed front to back. buys must hold at least six
    /// store buttons, in the order InicializeStore assumes.
    /// </summary>
    public List<string> helps = new List<string>();
    public List<GameObject> buys = new List<GameObject>();

    /// <summary>
    /// True while the settings sub-panel is open; ResumeButton sets it back to false.
    /// </summary>
    private bool IsSettings { get; set; }

    private void Awake()
    {
        // Set in Awake so it is available before any Start runs.
        Instance = this;

        Debug.Log(InicializeLevel.OpenedLvl);
    }

    private void Start()
    {
        UIEventListener.Get(pause).onClick += PauseButton;
        UIEventListener.Get(resume).onClick += ResumeButton;
        UIEventListener.Get(restart).onClick += RestartButton;
        UIEventListener.Get(settings).onClick += SettingsButton;
        UIEventListener.Get(exit).onClick += ExitButton;


        UIEventListener.Get(tips).onClick += TipsButton;
        UIEventListener.Get(sound).onClick += SoundButton;
        UIEventListener.Get(music).onClick += MusicButton;

        UIEventListener.Get(eng).onClick += SetLanguage;
        UIEventListener.Get(rus).onClick += SetLanguage;
        UIEventListener.Get(ger).onClick += SetLanguage;

        UIEventListener.Get(replay).onClick += ReplayButton;
        UIEventListener.Get(next).onClick += NextButton;
        // The end panel's help button reuses TipsButton, so it also pauses time.
        UIEventListener.Get(help).onClick += TipsButton;

        UIEventListener.Get(helpMe).onClick += HelpMeButton;
        UIEventListener.Get(tipsStore).onClick += TipsStoreButton;

        // Reads buys[0] through buys[5], so the list must already be filled in the Inspector.
        InicializeStore();

        // Each SKU maps to the same identifier on the Google store. These strings must match those
        // in InicializeStore and PurchaseSucceededEvent.
        OpenIAB.mapSku("one_tip", OpenIAB_Android.STORE_GOOGLE, "one_tip");
        OpenIAB.mapSku("three_tips", OpenIAB_Android.STORE_GOOGLE, "three_tips");
        OpenIAB.mapSku("five_tips", OpenIAB_Android.STORE_GOOGLE, "five_tips");
        OpenIAB.mapSku("ten_tips", OpenIAB_Android.STORE_GOOGLE, "ten_tips");
        OpenIAB.mapSku("twenty_tips", OpenIAB_Android.STORE_GOOGLE, "twenty_tips");
        OpenIAB.mapSku("disable_advertisement", OpenIAB_Android.STORE_GOOGLE, "disable_advertisement");

        Options options = new Options();
        options.storeKeys.Add(OpenIAB_Android.STORE_GOOGLE, "YOUR_GOOGLE_PLAY_PUBLIC_KEY");

        // Called after every mapSku call so the mappings are in place when the billing setup
        // starts.
        OpenIAB.init(options);
        // The event is static, so OnDestroy must remove this handler or it would keep firing on a
        // destroyed object.
        OpenIABEventManager.purchaseSucceededEvent += PurchaseSucceededEvent;

        // Syncs the mixer and the button sprites with the saved flags, without toggling them.
        CheckVolume();
    }

    private void OnDestroy()
    {
        OpenIABEventManager.purchaseSucceededEvent -= PurchaseSucceededEvent;
    }

    private void PauseButton(GameObject go)
    {
        InicializeLevel.Instance.click.Play();
        pausePanel.SetActive(true);
        // Freezes time-based gameplay; ResumeButton, CloseButton and every scene-load handler set
        // it back to 1.
        Time.timeScale = 0f;
    }

    private void ResumeButton(GameObject go)
    {
        InicializeLevel.Instance.click.Play();
        // Resuming also closes the settings sub-panel, so the pause menu always reopens with
        // settings hidden.
        IsSettings = false;
        settingsPanel.SetActive(IsSettings);
        pausePanel.SetActive(false);
        Time.timeScale = 1f;

        // Shrinks the settings buttons to 0.1 scale so the next SettingsButton tween grows them
        // from small to full size.
        sound.transform.localScale = Vector3.one / 10f;
        music.transform.localScale = Vector3.one / 10;
        rus.transform.localScale = Vector3.one / 10;
        eng.transform.localScale = Vector3.one / 10;
        ger.transform.localScale = Vector3.one / 10;
    }

    private void RestartButton(GameObject go)
    {
        InicializeLevel.Instance.click.Play();

        // Time.timeScale is global and persists across scene loads, so it is restored before the
        // reload.
        Time.timeScale = 1f;
        Application.LoadLevel("Game");
    }

    private void SettingsButton(GameObject go)
    {
        InicializeLevel.Instance.click.Play();
        // Toggles the panel. Opening tweens the five settings buttons to scale 1 over 0.2 seconds,
        // and closing snaps them back to 0.1.
        IsSettings = !IsSettings;
        settingsPanel.SetActive(IsSettings);

        if (IsSettings)
        {
            TweenScale.Begin(sound, .2f, Vector3.one);
            TweenScale.Begin(music, .2f, Vector3.one);
            TweenScale.Begin(rus, .2f, Vector3.one);
            TweenScale.Begin(eng, .2f, Vector3.one);
            TweenScale.Begin(ger, .2f, Vector3.one);
        }
        else
        {
            sound.transform.localScale = Vector3.one / 10f;
            music.transform.localScale = Vector3.one / 10;
            rus.transform.localScale = Vector3.one / 10;
            eng.transform.localScale = Vector3.one / 10;
            ger.transform.localScale = Vector3.one / 10;
        }
    }

    private void ExitButton(GameObject go)
    {
        InicializeLevel.Instance.click.Play();

        Time.timeScale = 1f;
        Application.LoadLevel("StartMenu");
    }

    private void HelpMeButton(GameObject go)
    {
        // Swaps the main container for the hint view, shows the first remaining hint, removes it
        // from the list and spends one bonus tip.
        helpMeContainer.SetActive(true);
        mainContainer.SetActive(false);

        tipsLabel.text = Localization.Get(helps.First());
        // Removes the first occurrence of that key, which is the element just shown.
        helps.Remove(helps.First());

        InicializeLevel.BonusTips--;
    }

    private void TipsStoreButton(GameObject go)
    {
        tipsStoreContainer.SetActive(true);
        mainContainer.SetActive(false);
    }

    private void InicializeStore()
    {
        // Each lambda ignores the clicked object and buys a fixed SKU, so the button's position in
        // buys decides the product.
        UIEventListener.Get(buys[0]).onClick += (go) =>
        {
            BuyButton("one_tip");
        };

        UIEventListener.Get(buys[1]).onClick += (go) =>
        {
            BuyButton("three_tips");
        };

        UIEventListener.Get(buys[2]).onClick += (go) =>
        {
            BuyButton("five_tips");
        };

        UIEventListener.Get(buys[3]).onClick += (go) =>
        {
            BuyButton("ten_tips");
        };

        UIEventListener.Get(buys[4]).onClick += (go) =>
        {
            BuyButton("twenty_tips");
        };

        UIEventListener.Get(buys[5]).onClick += (go) =>
        {
            BuyButton("disable_advertisement");
        };
    }

    private void BuyButton(string sku)
    {
        Debug.Log(sku);

        // Only starts the purchase flow with an empty payload string; tips are credited later by
        // PurchaseSucceededEvent.
        OpenIAB.purchaseProduct(sku, string.Empty);
    }

    /// <summary>
    /// Consumes each known purchase and applies its reward. For example, three_tips with BonusTips
    /// at 2 leaves BonusTips at 5, and disable_advertisement sets DisableADS instead. An unknown
    /// SKU is only logged and is not consumed.
    /// </summary>
    private void PurchaseSucceededEvent(Purchase purchase)
    {
        switch (purchase.Sku)
        {
            case "one_tip":
                OpenIAB.consumeProduct(purchase);
                InicializeLevel.BonusTips++;
                break;

            case "three_tips":
                OpenIAB.consumeProduct(purchase);
                InicializeLevel.BonusTips += 3;
                break;

            case "five_tips":
                OpenIAB.consumeProduct(purchase);
                InicializeLevel.BonusTips += 5;
                break;

            case "ten_tips":
                OpenIAB.consumeProduct(purchase);
                InicializeLevel.BonusTips += 10;
                break;

            case "twenty_tips":
                OpenIAB.consumeProduct(purchase);
                InicializeLevel.BonusTips += 20;
                break;

            case "disable_advertisement":
                OpenIAB.consumeProduct(purchase);
                InicializeLevel.DisableADS = true;
                break;

            default:
                Debug.LogWarning("Unknown SKU: " + purchase.Sku);
                break;
        }
    }

    private void TipsButton(GameObject go)
    {
        InicializeLevel.Instance.click.Play();

        // Pauses time while the tips panel is open; CloseButton resumes it unless the pause panel
        // is still showing.
        Time.timeScale = 0f;
        helpPanel.SetActive(true);

        currentTips.text = Localization.Get("My_Tips") + " " + InicializeLevel.BonusTips;

        // helpMe is enabled only when at least one tip is owned and at least one hint remains.
        if (InicializeLevel.BonusTips == 0 || helps.Count == 0)
        {
            helpMe.GetComponent<UIButton>().isEnabled = false;
        }
        else
        {
            helpMe.GetComponent<UIButton>().isEnabled = true;
        }
    }

    /// <summary>
    /// Public, so outside code can restore the main container and hide the two sub-containers it
    /// passes.
    /// </summary>
    public void CloseButton(GameObject main, GameObject first, GameObject second)
    {
        InicializeLevel.Instance.click.Play();

        main.SetActive(true);
        first.SetActive(false);
        second.SetActive(false);
        helpPanel.SetActive(false);
        // When the tips panel was opened from the pause menu, the game stays paused after it
        // closes.
        if (!pausePanel.activeSelf)
        {
            Time.timeScale = 1f;
        }
    }

    private void SetLanguage(GameObject go)
    {
        // The clicked button's sibling index is the language index; for example, the second child
        // selects knownLanguages[1].
        Localization.language = Localization.knownLanguages[go.transform.GetSiblingIndex()];
    }

    private void SoundButton(GameObject go)
    {

        InicializeLevel.IsSound = !InicializeLevel.IsSound;

        if (InicializeLevel.IsSound)
        {
            // 0 dB plays the exposed "Sound" group at full level; -80 dB is the mixer's floor and
            // effectively mutes it.
            InicializeLevel.Instance.mixer.SetFloat("Sound", 0);
            go.GetComponent<UISprite>().spriteName = "button_sound_on";
        }
        else
        {
            InicializeLevel.Instance.mixer.SetFloat("Sound", -80);
            go.GetComponent<UISprite>().spriteName = "button_sound_off";
        }
    }

    private void MusicButton(GameObject go)
    {
        // Same scheme as SoundButton, applied to the exposed "Music" parameter and the music
        // sprite.
        InicializeLevel.IsMusic = !InicializeLevel.IsMusic;

        if (InicializeLevel.IsMusic)
        {
            InicializeLevel.Instance.mixer.SetFloat("Music", 0);
            go.GetComponent<UISprite>().spriteName = "button_music_on";
        }
        else
        {
            InicializeLevel.Instance.mixer.SetFloat("Music", -80);
            go.GetComponent<UISprite>().spriteName = "button_music_off";
        }
    }

    private void CheckVolume()
    {
        // Applies the current flags to the sound and music buttons; it changes the fields, not a
        // clicked object.
        if (InicializeLevel.IsSound)
        {
            InicializeLevel.Instance.mixer.SetFloat("Sound", 0);
            sound.GetComponent<UISprite>().spriteName = "button_sound_on";
        }
        else
        {
            InicializeLevel.Instance.mixer.SetFloat("Sound", -80);
            sound.GetComponent<UISprite>().spriteName = "button_sound_off";
        }

        if (InicializeLevel.IsMusic)
        {
            InicializeLevel.Instance.mixer.SetFloat("Music", 0);
            music.GetComponent<UISprite>().spriteName = "button_music_on";
        }
        else
        {
            InicializeLevel.Instance.mixer.SetFloat("Music", -80);
            music.GetComponent<UISprite>().spriteName = "button_music_off";
        }
    }

    #region EndPanel

    private void ReplayButton(GameObject go)
    {
        InicializeLevel.Instance.click.Play();

        Time.timeScale = 1f;
        Application.LoadLevel("Game");
    }

    private void NextButton(GameObject go)
    {
        InicializeLevel.Instance.click.Play();

        Time.timeScale = 1f;

        // Both branches load StartMenu. Only when levelID is at most 7 is IsLevelMap also set
        // first.
        if (LevelsManager.levelID <= 7)
        {
            InicializeLevel.IsLevelMap = true;
            Application.LoadLevel("StartMenu");
        }
        else
        {
            Application.LoadLevel("StartMenu");
        }
    }

    #endregion
}
