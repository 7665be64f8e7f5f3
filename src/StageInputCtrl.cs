/*
 * Runs the load, save and overwrite-confirm panels for custom stage maps. The stage number typed
 * into the input fields is parsed to an int and handed to CustomManager to load, check or save.
 * When GameManager.ISEDITOR is set, saving goes through CustomManager, and a number that is
 * already taken first opens the overwrite panel. Otherwise the placed objects are packed into
 * FieldObject records and posted through WebApi, and the post's callback shows SaveOkLabel and
 * fades it out. Every path that closes a panel sets GlobalManager.ObjectMove back to true.
 */
using Pinball.Network;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class StageInputCtrl : MonoBehaviour
{

    public GameObject LoadInputPanle;
    public GameObject SaveInputPanle;
    public GameObject OverwritePan;
    public UIInput StageLoadInput;
    public UIInput StageSaveInput;
    public UIButton LoadOkButton;
    public UIButton SaveOkButton;
    public UIButton OverwriteOkButton;
    public UIButton LoadCloseButton;
    public UIButton SaveCloseButton;
    public UIButton OverwriteCloseButton;
    public UILabel OverwriteLabel;
    public UILabel SaveLabel;
    public UILabel SaveOkLabel;



    /// <summary>
    /// Buttons are wired once here, so every button field must be assigned before this component
    /// starts. The save button goes through a lambda because Click_SaveOkButton takes an optional
    /// argument, which leaves that argument null on a click.
    /// </summary>
    void Start()
    {
        //Load
        EventDelegate.Add(LoadOkButton.onClick, Click_LoadOkButton);
        //Save
        EventDelegate.Add(SaveOkButton.onClick, () => { Click_SaveOkButton(); });
        //Close
        EventDelegate.Add(LoadCloseButton.onClick, Click_LoadCloseButton);
        EventDelegate.Add(SaveCloseButton.onClick, Click_SaveCloseButton);
        //Overwite
        EventDelegate.Add(OverwriteOkButton.onClick, Click_OverwriteOkButton);
        EventDelegate.Add(OverwriteCloseButton.onClick, Click_OverwriteCloseButton);
    }

    private void Click_LoadOkButton()
    {
        // TryParse leaves stagenum at 0 when the text is empty or not a number, so such input
        // loads stage 0.
        string s = StageLoadInput.value;
        int stagenum;
        int.TryParse(s, out stagenum);   //Int로변환

        GlobalManager.ObjectMove = true;
        CustomManager.Instance.LoadMap(stagenum);

        LoadInputPanle.SetActive(false);
    }

    /// <summary>
    /// The optional action runs only on the non-editor path, after the web post's completion
    /// callback; the editor path never calls it.
    /// </summary>
    public void Click_SaveOkButton(System.Action action = null)
    {
        // When CustomManager's check fails, the whole save stops, the panel stays open and
        // ObjectMove is left as it was.
        if (!CustomManager.Instance.InspectNoneFixObject())
        {
            return;
        }

        if (MonoSingleton<GameManager>.Instance.ISEDITOR)
        {
            Debug.Log("ASFDSADFSADFSADF");
            string s = StageSaveInput.value;
            int stagenum;
            int.TryParse(s, out stagenum);   //Int로변환

            // A taken number swaps the save panel for the overwrite panel and leaves ObjectMove
            // alone, since the overwrite buttons set it later. A free number is saved at once.
            bool isOverlap = CustomManager.Instance.InspectOverLap(stagenum);

            //중복체크
            if (isOverlap)
            {
                SaveInputPanle.SetActive(false);
                OverwritePan.SetActive(true);

                SetLabelOverwrite();  //레이블 중복체크용 레이블
            }
            else if (!isOverlap)
            {
                CustomManager.Instance.SaveMap(stagenum);
                SaveInputPanle.SetActive(false);
                GlobalManager.ObjectMove = true;
            }
        }
        else if (!MonoSingleton<GameManager>.Instance.ISEDITOR)
        {
            // Each CustomObject becomes one FieldObject, with its object number cast to int plus
            // its x and y points. An empty CustomObject list posts an empty list.
            List<FieldObject> field = new List<FieldObject>();
            for (int i = 0; i < CustomManager.Instance.CustomObject.Count; i++)
            {
                FieldObject fobj = new FieldObject();
                fobj.Num = (int)CustomManager.Instance.CustomObject[i].objectInfo.objectnum;
                fobj.X = CustomManager.Instance.CustomObject[i].objectInfo.xpoint;
                fobj.Y = CustomManager.Instance.CustomObject[i].objectInfo.ypoint;

                field.Add(fobj);
            }

            // The panel closes and ObjectMove is set without waiting for the post; only the label
            // fade and the action wait for its callback.
            SaveInputPanle.SetActive(false);
            MonoSingleton<WebApi>.Instance.Web_Post_Userfield(field, () =>
            {
                SetSaveAlphaRoutine();
                action?.Invoke();
            });
            GlobalManager.ObjectMove = true;
        }
    }

    private void Click_LoadCloseButton()
    {
        LoadInputPanle.SetActive(false);
        GlobalManager.ObjectMove = true;
    }

    private void Click_SaveCloseButton()
    {
        SaveInputPanle.SetActive(false);
        GlobalManager.ObjectMove = true;
    }

    /// <summary>
    /// Reached only from the overwrite panel. It parses StageSaveInput again, so it uses whatever
    /// number is still typed there.
    /// </summary>
    private void Click_OverwriteOkButton()
    {
        if (MonoSingleton<GameManager>.Instance.ISEDITOR)
        {
            Debug.Log("중복ok버튼");
            string s = StageSaveInput.value;
            int stagenum;
            int.TryParse(s, out stagenum);   //Int로변환

            // The stored stage is deleted before SaveMap writes the new one under the same number.
            ObjectLoadManager.Instance.DeleteOverLap(stagenum);
            Debug.Log("중복된걸지우고");
            CustomManager.Instance.SaveMap(stagenum);
            OverwritePan.SetActive(false);
        }
        else if (!MonoSingleton<GameManager>.Instance.ISEDITOR)
        {
            // Packs the objects the same way as a normal save, but its callback only fades the
            // label and runs no caller action.
            List<FieldObject> field = new List<FieldObject>();
            for (int i = 0; i < CustomManager.Instance.CustomObject.Count; i++)
            {
                FieldObject fobj = new FieldObject();
                fobj.Num = (int)CustomManager.Instance.CustomObject[i].objectInfo.objectnum;
                fobj.X = CustomManager.Instance.CustomObject[i].objectInfo.xpoint;
                fobj.Y = CustomManager.Instance.CustomObject[i].objectInfo.ypoint;

                field.Add(fobj);
            }
            MonoSingleton<WebApi>.Instance.Web_Post_Userfield(field, () =>
            {
                SetSaveAlphaRoutine();
            });
            OverwritePan.SetActive(false);
        }
        // Set on both paths once the overwrite panel has closed.
        GlobalManager.ObjectMove = true;
    }

    private void Click_OverwriteCloseButton()
    {
        OverwritePan.SetActive(false);
        GlobalManager.ObjectMove = true;
    }

    /// <summary>
    /// These clear the typed numbers; nothing in this class calls them.
    /// </summary>
    public void SetLoadInputValueEmpty()
    {
        StageLoadInput.value = string.Empty;
    }
    public void SetSaveInputValueEmpty()
    {
        StageSaveInput.value = string.Empty;
    }

    /// <summary>
    /// Builds the prompt from the same parse, so an unparsable entry shows 0 as the stage number.
    /// </summary>
    private void SetLabelOverwrite()
    {
        string s = StageSaveInput.value;
        int stagenum;
        int.TryParse(s, out stagenum);
        OverwriteLabel.text = stagenum.ToString() + "번 스테이지가 이미존재합니다.\n 덮어씌우시겠습니까?";
    }

    /// <summary>
    /// Gives the same prompt without the stage number; the parsed value is not used in the text.
    /// </summary>
    private void SetLabelOverwrite2()
    {
        string s = StageSaveInput.value;
        int stagenum;
        int.TryParse(s, out stagenum);
        OverwriteLabel.text = "스테이지가 이미존재합니다.\n 덮어씌우시겠습니까?";
    }

    private void SetSaveAlphaRoutine()
    {
        StartCoroutine(AlphaSaveLabel());
    }

    /// <summary>
    /// Sets the label fully opaque, then subtracts each frame's deltaTime from alpha until it
    /// reaches zero, which takes about one second of scaled time. At 60 frames per second that is
    /// about 60 steps of roughly 0.017 each, and the last value written can dip slightly below
    /// zero. While Time.timeScale is 0, deltaTime is 0 and the label stays at full alpha.
    /// </summary>
    IEnumerator AlphaSaveLabel()
    {
        SaveOkLabel.alpha = 1.0f;
        var dealtime = 1.0f;

        while (true)
        {
            dealtime -= Time.deltaTime;
            SaveOkLabel.alpha = dealtime;
            if (dealtime <= 0)
            {
                break;
            }
            yield return null;
        }
    }
}
