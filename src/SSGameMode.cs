/*
 * Holds the game mode chosen in the Inspector, which SSSystem copies into GlobalManager, and wipes
 * all PlayerPrefs on Awake when the reset flag is set.
 */
using UnityEngine;

public class SSGameMode : MonoBehaviour
{
    public enum GameMode
    {
        LIVEMODE,
        TESTMODE,
        MAPEDITERMODE,
    };

    public GameMode gameMode;

    public bool playerprefabReset;

    void Awake()
    {
        if (playerprefabReset)
        {
            PlayerPrefs.DeleteAll();
        }
    }
}
