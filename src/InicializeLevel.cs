/*
 * Keeps progress and settings in statics that survive scene reloads. Each scene's instance records
 * itself in Awake and carries the wired audio sources and mixer.
 */
using UnityEngine;
using UnityEngine.Audio;

public class InicializeLevel : MonoBehaviour
{
    public static InicializeLevel Instance;

    public AudioSource click;
    public AudioSource start;
    public AudioMixer mixer;

    public static int OpenedLvl = 1;
    public static int BonusTips;
    public static bool DisableADS;
    public static bool IsSound = true;
    public static bool IsMusic = true;
    public static bool IsLevelMap;

    public static float[] Times = new float[4];
    public static int[] Jokes = new int[4];
    public static int[] Rates = new int[4];

    private void Awake()
    {
        Instance = this;
    }
}
