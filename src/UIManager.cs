/*
 * Runs the in-game HUD. It switches between the custom and play UI sets, places pooled score
 * labels over world objects, creates exit-skill buttons, opens the pause panel or a quit popup on
 * Escape, and passes clear or fail results to the finish panels. Awake registers the component
 * with GameManager and caches the world and UI cameras that the world-to-UI placement needs. Start
 * reads GlobalManager flags once to decide which widgets are visible, and it fills the score-label
 * pool from the children of ObjectScoreLabelBox.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using Pinball.Network;

public class UIManager : MonoBehaviour
{
    static UIManager _instance = null;

    /// <summary>
    /// Returns the cached instance and searches the scene with FindObjectOfType only while that
    /// instance is null. It stays null when no UIManager is loaded.
    /// </summary>
    public static UIManager Instance
    {
        get
        {
            if (_instance == null)
            {
                _instance = FindObjectOfType(typeof(UIManager)) as UIManager;
            }
            return _instance;
        }
    }

    public UISprite skillCountView;

    public Transform skillbuttonTrans;

    public UIButton btnEscape;

    public UILabel stagelabel;

    public GameObject CustomUI;
    public GameObject PlayUI;

    public UI_ScoreLabel SLabel;

    public GameObject pausePan;

    Camera worldCam;
    Camera uiCam;

    //오브젝트 출력용라벨 보드
    public GameObject LabelObject;
    public GameObject FeverLabel;
    public Transform ObjectScoreLabelBox;
    /// <summary>
    /// Holds the pool size, which stays 0 until Start runs, so GetObjectScoreLabel finds nothing
    /// before then.
    /// </summary>
    int labelboxCount = 0;
    public GameObject[] ScoreLabelObj;

    public GameObject PushBall;

    /// <summary>
    /// Caching the cameras in Awake makes them available before any Start method runs.
    /// </summary>
    private void Awake()
    {
        if (MonoSingleton<GameManager>.Instance != null)
        {
            MonoSingleton<GameManager>.Instance.uiM = this;
        }
        GetCamer();
    }

    // Use this for initialization
    void Start()
    {
        // Custom editing and other players' maps hide the skill counter; every other case shows
        // it.
        if (GlobalManager.IsCustom || GlobalManager.IsOtherCustomMap)
        {
            skillCountView.gameObject.SetActive(false);
        }
        else
        {
            skillCountView.gameObject.SetActive(true);
        }

        stagelabel.text = GlobalManager.StageNum.ToString();

        FeverLabel.SetActive(false);

        // Each child of ObjectScoreLabelBox becomes one reusable label, so the scene hierarchy
        // fixes the pool size.
        labelboxCount = ObjectScoreLabelBox.childCount;
        ScoreLabelObj = new GameObject[labelboxCount];

        for (int i = 0; i < labelboxCount; i++)
        {
            ScoreLabelObj[i] = ObjectScoreLabelBox.GetChild(i).gameObject;
        }

        
        // PushBall is shown only in Play mode; any other mode value leaves it as it is in the
        // scene.
        if (GlobalManager.CustomRoomGameMod == eMod.Custom)
        {
            PushBall.SetActive(false);
        }
        else if (GlobalManager.CustomRoomGameMod == eMod.Play)
        {
            PushBall.SetActive(true);
        }

        EventDelegate.Add(btnEscape.onClick, Click_Escape);
    }

    // Update is called once per frame
    private void Update()
    {
        // The Escape key runs the same handler as btnEscape.
        if (Input.GetKeyDown(KeyCode.Escape))
        {
            Click_Escape();
        }
    }

    /// <summary>
    /// Time stops only where the pause panel opens; the pause panel's buttons set it back.
    /// </summary>
    void Click_Escape()
    {
        if (GlobalManager.CustomRoomGameMod == eMod.Custom)
        {
            // Keeps quit popups from stacking: while the stored popup still exists, further
            // presses do nothing.
            if (objPopup == null)
            {
                string message = "The current job is not saved.\nAre you sure you want to quit ?";
                objPopup = PopupCreate.Common(Popup.BtnType.Two, "Notice", message, () =>
                {
                    // Restores normal time before leaving, since the pause panel may have set it
                    // to 0, then turns off every pooled object and loads the Lobby scene.
                    Time.timeScale = 1;
                    MonoSingleton<ObjectPoolManager>.Instance.AllOff();
                    UnityEngine.SceneManagement.SceneManager.LoadScene("Lobby");
                });
            }
        }
        else if (GlobalManager.CustomRoomGameMod == eMod.Play)
        {
            // The pause panel is not shown over an open save popup.
            if (GameObject.Find("UI Root/Camera/CustomMapSavePopupPanel(Clone)") == null)
            {
                pausePan.SetActive(true);
                Time.timeScale = 0;
            }
        }
    }

    /// <summary>
    /// Any mode other than Custom or Play leaves both UI sets unchanged.
    /// </summary>
    public void ChangeModUI(eMod mod)
    {
        if (mod == eMod.Custom)
        {
            CustomUI.SetActive(true);
            PlayUI.SetActive(false);
        }
        else if (mod == eMod.Play)
        {
            CustomUI.SetActive(false);
            PlayUI.SetActive(true);
        }

    }


    /// <summary>
    /// A score text of "0" shows nothing. Otherwise the target's position is turned into viewport
    /// coordinates with the main camera and back into world space with the UI camera, so the label
    /// sits over the object on screen, with Z flattened to 0. The request is dropped when every
    /// pooled label is active. gobj must carry an ObjectPlayMod, which receives the label's
    /// ObjectScoreCtrl object.
    /// </summary>
    public void ObjectScoreLable(Transform target, string str, int num, GameObject gobj)
    {
        if (str == "0")
        {
            return;
        }
        //배치된것 2d to3d
        Vector3 viewportPos = worldCam.WorldToViewportPoint(target.position);
        Vector3 uiPos = uiCam.ViewportToWorldPoint(viewportPos);

        GameObject showObject = GetObjectScoreLabel();

        if (showObject == null)
            return;

        showObject.transform.position = new Vector3(uiPos.x, uiPos.y, 0);

        showObject.SetActive(true);

        ObjectPlayMod script = gobj.GetComponent<ObjectPlayMod>();
        ObjectScoreCtrl osc = showObject.GetComponentInChildren<ObjectScoreCtrl>();
        osc.StartScore(str, num);

        script.LabelObjectCtrl(osc.gameObject);

    }

    //카메레차지
    public void GetCamer()
    {
        worldCam = Camera.main;
        uiCam = NGUITools.FindCameraForLayer(LayerMask.NameToLayer("UI"));
    }

    public UI_SetFinish ui_setfinish;
    public UI_Finish uifinish;

    //게임종료창출력
    public void StageFinish(bool active, bool highscoreupdate=false)
    {
        // When active is true, the clear panel is filled with highscoreupdate passed through and
        // then opened. When it is false, the fail panel is filled and opened by passing !active,
        // which is true.
        if (active)
        {
            ui_setfinish.ClearInit(highscoreupdate);
            uifinish.Active_ClearPan(active);
        }
        else if (!active)
        {
            ui_setfinish.FailInit();
            uifinish.Active_FailPan(!active);
        }
    }

    public void StartFeverTime(System.Action action)
    {
        StartCoroutine(CoFeverTime(action));
    }

    /// <summary>
    /// WaitForSeconds counts scaled time, so the five seconds stretch while Time.timeScale is 0.
    /// The action runs after the label hides and must be non-null.
    /// </summary>
    IEnumerator CoFeverTime(System.Action action)
    {
        FeverLabel.SetActive(true);
        yield return new WaitForSeconds(5f);
        FeverLabel.SetActive(false);
        action();
    }

    /// <summary>
    /// Scans in order and returns the first inactive pooled label, or null when all of them are in
    /// use.
    /// </summary>
    private GameObject GetObjectScoreLabel()
    {
        for (int num = 0; num < labelboxCount; num++)
        {
            if (ScoreLabelObj[num].activeInHierarchy)
            {
                continue;
            }
            else
            {
                return ScoreLabelObj[num];
            }
        }
        return null;
    }

    GameObject objPopup;
    /// <summary>
    /// Instantiates the exit's button prefab under skillbuttonTrans and places it at the exit
    /// object's screen position, using the same conversion as ObjectScoreLable. ExitObject wires
    /// BlockExit and Object17 wires BlockFailExit, each with SkillCountUpdate as its callback; any
    /// other object type gets a button with no click handler.
    /// </summary>
    public void CreateExitSkill(OrbitExit orbitexit)
    {
        Vector3 viewportPos = worldCam.WorldToViewportPoint(orbitexit.objCtrl.transform.position);
        Vector3 uiPos = uiCam.ViewportToWorldPoint(viewportPos);

        GameObject obj = Instantiate(orbitexit.prefabExitSkillButton, skillbuttonTrans);
        if (obj != null)
        {
            UIButton btn = obj.GetComponent<UIButton>();
            if (btn != null)
            {
                if (orbitexit.objCtrl.ObjectNum == eOBJ.ExitObject)
                {
                    EventDelegate.Add(btn.onClick, () =>
                    {
                        MonoSingleton<GameManager>.Instance.BlockExit(SkillCountUpdate);
                    });
                }
                else if (orbitexit.objCtrl.ObjectNum == eOBJ.Object17)
                {
                    EventDelegate.Add(btn.onClick, () =>
                    {
                        MonoSingleton<GameManager>.Instance.BlockFailExit(SkillCountUpdate);
                    });
                }
            }
            obj.transform.position = uiPos;
            obj.transform.rotation = Quaternion.identity;
        }
    }

    /// <summary>
    /// Refreshes only while the counter is visible. A count of 0 or below picks the "item" sprite
    /// and anything higher picks "item_1".
    /// </summary>
    void SkillCountUpdate()
    {
        if (skillCountView.gameObject.activeSelf)
        {
            if (MonoSingleton<GameManager>.Instance.exitSkillCount <= 0)
            {
                skillCountView.spriteName = "item";
            }
            else
            {
                skillCountView.spriteName = "item_1";
            }
        }
    }
}
