/*
 * Keeps its object alive across scene loads, caps the frame rate at 45 and sets the stage goal on
 * Awake.
 */
using UnityEngine;

public class Proteced : MonoBehaviour
{
    void Awake()
    {
        DontDestroyOnLoad(gameObject); Application.targetFrameRate = 45;
        GlobalManager.SetStageGoal();
    }
}
