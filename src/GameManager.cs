/*
 * Sets up a scene from GlobalManager state in either Play or Custom mode and switches between
 * editing a map and playing it with a ball. Awake resets per-scene flags and starts loading, Start
 * loads the stage map in Play mode, and ModeChoose swaps objects, UI and the player ball. Update
 * hides the loading image after the first frame and times mouse clicks. It also places a gifticon
 * reward over a world object in UI space and runs a single-use skill that plays exit animations
 * with time paused.
 */
using Animancer;
using DanielLochner.Assets.SimpleScrollSnap;
using System;
using System.Collections.Generic;
using UnityEngine;


public class GameManager : MonoSingleton<GameManager>
{
    public GameObject CustomObject;

    /// <summary>
    /// Overwritten in Awake from GlobalManager.ISEDITOR, so the inspector value does not survive
    /// into play.
    /// </summary>
    public bool ISEDITOR = true;

    [HideInInspector] public GameObject PlayerBall;

    private float timecount = 0f;
    private bool firstclick = false;
    private bool secondclick = false;

    
    
    public GameObject objImageLoading;

    public bool isRollTheBall = false;
    public bool isGameEnd = false;

    public UIManager uiM;

    public GameObject objBlackScreen;


    /// <summary>
    /// Filled by AddExitObject; BlockExit and BlockFailExit filter it by each entry's ObjectNum to
    /// choose which exits animate.
    /// </summary>
    private List<OrbitExit> animExitList = new List<OrbitExit>();
    public bool isExitBlockSkillOn = false;
    public bool isFailExitBlockSkillOn = false;

    /// <summary>
    /// Shared by BlockExit and BlockFailExit and reset to 1 in Awake, so the two skills together
    /// get one use per scene load.
    /// </summary>
    public int exitSkillCount = 1;

    //초기화하기
    bool isReady = false;

    //기프티콘 프리팹
    public GameObject objPrefabGifticon;

    private void Awake()
    {
        MonoSingleton<ObjectPoolManager>.Instance.BallChange(GlobalManager.BeadType);

        isGameEnd = false;
        isExitBlockSkillOn = false;
        isFailExitBlockSkillOn = false;
        isRollTheBall = false;
        exitSkillCount = 1;
        objBlackScreen.SetActive(false);
        isReady = false;

		ImageLoading(true);

        ISEDITOR = GlobalManager.ISEDITOR;

        GlobalManager.Score = 0;

        // In Play mode only the rank is requested here and the stage map loads in Start; in Custom
        // mode map 0 is loaded right away.
        if (GlobalManager.CustomRoomGameMod == eMod.Play)
        {
            WebApi.Instance.Web_Get_Rank(GlobalManager.StageNum);

         
        }
        else if(GlobalManager.CustomRoomGameMod == eMod.Custom)
        {
          

            CustomManager.Instance.LoadMap(0);
        }
    }
    void Start()
    {
		
		if (GlobalManager.CustomRoomGameMod == eMod.Play)
		{
			CustomManager.Instance.LoadMap(GlobalManager.StageNum);
            // An unset PlayerPrefs key reads as 0, so the tutorial also appears on stage 101 when
            // the key has never been saved.
            if (GlobalManager.StageNum == 101 && PlayerPrefs.GetInt("FirstFailObject") == 0)
            {
                PopupCreate.Tutorial_101_Object();
            }
		}

        ModeChoose(GlobalManager.CustomRoomGameMod);
     
    }


    /// <summary>
    /// Custom mode shows the editing object and destroys any existing ball; Play mode copies the
    /// custom object into PlayManager before hiding it, then creates a fresh ball.
    /// </summary>
    public void ModeChoose(eMod mod)
    {
		GlobalManager.CustomRoomGameMod = mod;
		if (mod == eMod.Custom)
        {
            
            CustomObject.gameObject.SetActive(true);
            UIManager.Instance.ChangeModUI(mod);
            CustomManager.Instance.ChangeObjectMode();
			if (PlayerBall)
			{
				Destroy(PlayerBall);
			}
        }

        if (mod == eMod.Play)
        {

            PlayManager.Instance.CopyCustomObject(CustomManager.Instance.CustomObject);
            CustomObject.gameObject.SetActive(false);
            PlayManager.Instance.ChangeBallPlayMode();
            UIManager.Instance.ChangeModUI(mod);
            PlayerBall = PlayManager.Instance.InitBall();
        }
    }

    void Update()
    {
		// isReady is false only on the first Update after Awake, so the loading image is hidden
		// once the first frame has run.
		if (!isReady)
		{
			isReady = true;
			ImageLoading(false);
		}
       
        MouseHoldCheck();
    }

    /// <summary>
    /// Times a 0.5-second window after a click in Play mode: a click sets firstclick and timecount
    /// starts accumulating deltaTime on that same frame; a second click before timecount passes 0.5
    /// logs and resets, otherwise the window expires and resets.
    /// </summary>
    private void MouseHoldCheck()
    {
        if (GlobalManager.CustomRoomGameMod != eMod.Play)
        {
            return;
        }


        // A second click inside the window ends it; the next click starts a new one.
        if (Input.GetMouseButtonDown(0) && firstclick)
        {
            firstclick = false;
            Debug.Log("2클리");
            timecount = 0f;
            return;
        }

        if (Input.GetMouseButtonDown(0))
        {
            firstclick = true;
        }

        if (firstclick == true)
        {
            timecount += Time.deltaTime;
        }

        if (timecount > 0.5f)
        {
            timecount = 0f;
            firstclick = false;
        }

    }


    /// <summary>
    /// The old ball is destroyed before PlayManager creates its replacement, so PlayerBall always
    /// refers to the new one.
    /// </summary>
    public void CreateNewBall()
    {
        Destroy(PlayerBall);
        PlayerBall = PlayManager.Instance.InitBall();
    }

    /// <summary>
    /// Maps the object's world position to a viewport point through the main camera, then back to a
    /// world point through the UI camera; for example viewport (0.5, 0.5) lands at the centre of
    /// the UI view. Nothing is created unless both cameras are found by name, the prefab is set and
    /// the gifticon type is not None.
    /// </summary>
    public void ShowGifticonReward(Transform trans)
    {
        GameObject uiRoot = GameObject.Find("UI Root/Camera");
        Camera ui_Camera = null;
        if (uiRoot != null)
        {
            ui_Camera = uiRoot.GetComponent<Camera>();
        }

        GameObject mainCamera = GameObject.Find("Main Camera");
        Camera main_camera = null;
        if (mainCamera != null)
        {
            main_camera = mainCamera.GetComponent<Camera>();
        }
       
        if(ui_Camera != null&&main_camera != null && objPrefabGifticon != null && GlobalManager.currentGameGifticonType != eGiticon.None)
        {
            var obj = Instantiate(objPrefabGifticon, uiRoot.transform);
            if(obj != null)
            {
                var gifticon_rewardscript = obj.GetComponent<GifticonReward>();
                if (gifticon_rewardscript != null&& GlobalManager.currentGameGifticonType != eGiticon.None)
                {
                    gifticon_rewardscript.Init(GlobalManager.currentGameGifticonType);
                    Vector3 pos = main_camera.WorldToViewportPoint(trans.position);
                    Vector3 worldpos = ui_Camera.ViewportToWorldPoint(pos);

                    obj.transform.position = worldpos;
                }
            }
        }
    }

    public void ImageLoading(bool active)
    {
        if (objImageLoading != null)
        {
            objImageLoading.SetActive(active);
        }
    }


    //UI에서 ExitBtn을 강조하기위해서 애니메니션을 만들고 리스트에담아둠.
    public void AddExitObject(OrbitExit orbitexit)
    {
        // Stored here so the exit skills can animate these exits later, with the matching skill UI
        // created at the same moment.
        animExitList.Add(orbitexit);

        //exit 스킬도 미리만들어둔다.
        uiM.CreateExitSkill(orbitexit);
    }
    //밖으로 이탈을 하지 못하게 하는 스킬.
    public void BlockExit(Action action = null)
    {
        // Acts only while the game is running and the ball is rolling; with exitSkillCount at 1
        // the first call drops it to 0 and later calls do nothing.
        if (isGameEnd) return;


        if (!isRollTheBall)
        {
            return;
        }


        if (exitSkillCount > 0)
        {
            isExitBlockSkillOn = true;
            exitSkillCount--;

            

            for (int i = 0; i < animExitList.Count; i++)
            {
                if (animExitList[i].objCtrl.ObjectNum == eOBJ.ExitObject)
                {
                    animExitList[i].PlayAnimation("ExitAnimation", new Action(() =>
                    {
                        Time.timeScale = 1f;
                        objBlackScreen.SetActive(false);
                    }));
                }
            }

            
            // Time is paused after the matching animations are started; each animation's
            // completion callback sets timeScale back to 1 and hides the black screen.
            Time.timeScale = 0f;
            objBlackScreen.SetActive(true);

            // The caller's action runs immediately while time is paused, not after the animation
            // finishes.
            if (action != null)
            {
                action();
            }
        }
    }

    //실패했을때 날라가는 함수.
    public void BlockFailExit(Action action = null)
    {
        // Uses the same gating and the same shared counter as BlockExit, but animates only the
        // entries whose ObjectNum is Object17.
        if (isGameEnd) return;

        if (!isRollTheBall)
        {
            return;
        }


        if (exitSkillCount > 0)
        {
            isFailExitBlockSkillOn = true;
            exitSkillCount--;

            for (int i = 0; i < animExitList.Count; i++)
            {
                if (animExitList[i].objCtrl.ObjectNum == eOBJ.Object17)
                {
                    animExitList[i].PlayAnimation("ExitAnimation", new Action(() =>
                    {
                        Time.timeScale = 1f;
                        objBlackScreen.SetActive(false);
                    }));
                }
            }


            Time.timeScale = 0f;
            objBlackScreen.SetActive(false);

            if (action != null)
            {
                action();
            }
        }
    }

}
