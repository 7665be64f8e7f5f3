/*
 * Wires the stage room's save, load, reset and mode buttons to StageInputCtrl, CustomManager and
 * GameManager. The mode button toggles GlobalManager.CustomRoomGameMod between Custom and Play,
 * swapping its icon and resetting play state each time. When the room starts in Play mode, the
 * mode button is hidden and the label shows GlobalManager.StageNum.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

public class ButtonCtrl : MonoBehaviour
{
	public UIButton SaveButton;
    public UIButton LoadButton;
    public StageInputCtrl stageInputCtrl;
    public UIButton ModeButton;
    public UIButton ResetButton;
    public UILabel StageLabel;
    public UILabel SaveLabel;

    void Awake()
    {
        // A lambda is needed because Click_SaveButton takes an optional parameter and the click
        // callback takes none. The action stays null.
        EventDelegate.Add(SaveButton.onClick, () => Click_SaveButton());
        EventDelegate.Add(LoadButton.onClick, Click_LoadButton);
        EventDelegate.Add(ModeButton.onClick, Click_ModeButton);
        EventDelegate.Add(ResetButton.onClick, Click_ResetButton);
        if(GlobalManager.CustomRoomGameMod == eMod.Play)
        {
            ModeButton.gameObject.SetActive(false);
            StageLabel.text = GlobalManager.StageNum.ToString();
        }
    }

    private void Click_ResetButton()
    {
        CustomManager.Instance.ResetObject();
    }

    private void Click_SaveButton(System.Action action=null)
    {
        // In the editor the player types a stage number into the save panel. Elsewhere the panel
        // opens and the save is confirmed at once through Click_SaveOkButton.
        if (GameManager.Instance.ISEDITOR)
        {
            SaveLabel.text = "저장할 스테이지 숫자 입력";
            stageInputCtrl.SetSaveInputValueEmpty();
            GlobalManager.ObjectMove = false;
            stageInputCtrl.SaveInputPanle.SetActive(true);
            return;
        }
        else if(!GameManager.Instance.ISEDITOR)
        {
            stageInputCtrl.SetSaveInputValueEmpty();
            GlobalManager.ObjectMove = false;
            stageInputCtrl.SaveInputPanle.SetActive(true);
            stageInputCtrl.Click_SaveOkButton(action);
        }
    }

    private void Click_LoadButton()
    {
        // Outside the editor in Custom mode, map 0 is loaded directly. In every other case the
        // load panel asks for input.
        if(GlobalManager.CustomRoomGameMod == eMod.Custom && !GameManager.Instance.ISEDITOR)
        {
            CustomManager.Instance.LoadMap(0);
        }
        else
        {
            stageInputCtrl.SetLoadInputValueEmpty();
            GlobalManager.ObjectMove = false;
            stageInputCtrl.LoadInputPanle.SetActive(true);
        }
    }

    public void Click_ModeButton()
    {
        //Play모드로 전환
        if (GlobalManager.CustomRoomGameMod == eMod.Custom)
        {
            CustomManager.Instance.NonFixedObjectCleanup();
            GameManager.Instance.isGameEnd = false;
            GameManager.Instance.ModeChoose(eMod.Play);
            UIManager.Instance.PushBall.SetActive(true);
            // normalSprite sets the button's idle image, and spriteName changes what is drawn
            // right now. Both are set so the icon updates at once.
            ModeButton.normalSprite = "button_custom_pause";
            UISprite modespr = ModeButton.GetComponent<UISprite>();
            if(modespr != null)
            {
                modespr.spriteName = "button_custom_pause";
            }
            GlobalManager.Score = 0;
            UIManager.Instance.SLabel.ExecutionTW();
        }
        //Custom모드로 전환
        else if(GlobalManager.CustomRoomGameMod == eMod.Play)
        {
            // Time.timeScale is reset to 1 before switching back, so Custom mode runs at normal
            // speed even if Play left time scaled.
            Time.timeScale = 1f;
            GameManager.Instance.ModeChoose(eMod.Custom);
            UIManager.Instance.PushBall.SetActive(false);
            ModeButton.normalSprite = "button_custom_preview";
            UISprite modespr = ModeButton.GetComponent<UISprite>();
            if (modespr != null)
            {
                modespr.spriteName = "button_custom_preview";
            }
        }
    }
}
