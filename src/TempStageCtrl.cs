/*
 * On start, switches the global mode to Play and loads InGameRoom.
 */
using UnityEngine;

using UnityEngine.SceneManagement;



public class TempStageCtrl : MonoBehaviour

{

	void Start ()

	{
			GlobalManager.CustomRoomGameMod = eMod.Play;
			SceneManager.LoadScene ("InGameRoom");

	}

}
