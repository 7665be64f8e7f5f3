/*
 * Ends the run when the ball hits this exit: it stops the ball, disables its collider, slides it
 * to GoalTr over two seconds, then shows the result for the mode. Custom maps get a save popup
 * leading to the Lobby scene and other players' maps a recommend popup. Normal stages get a finish
 * screen plus score, gifticon and rank posts.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.SceneManagement;

public class ExitColl : MonoBehaviour
{
    public Transform GoalTr;
    private GameObject ball;
    private ObjectCtrl objCtrl;

    GameObject custommapsavepopup;

    private void Awake()
    {
        // Cached in Awake; when no ObjectCtrl is above this object it stays null and the skill
        // checks are skipped.
        objCtrl = GetComponentInParent<ObjectCtrl>();
    }

    private void start()
    {


    }

    void OnCollisionEnter2D(Collision2D collision)
    {
        if (GlobalManager.Fever) return;
        if (objCtrl != null)
        {
            // The skill matching this exit's object type lets the ball pass without ending the
            // game.
            if (objCtrl.ObjectNum == eOBJ.ExitObject && GameManager.Instance.isExitBlockSkillOn) return;
            if(objCtrl.ObjectNum == eOBJ.Object17 && GameManager.Instance.isFailExitBlockSkillOn) return;
        }
        if (collision.gameObject.CompareTag("BALL"))
        {
            GameManager.Instance.isGameEnd = true;
            ball = collision.gameObject;
            StartCoroutine(GOtoGoal());
        }
    }

    IEnumerator GOtoGoal()
    {
        if (ball != null)
        {
            ball.GetComponent<Rigidbody2D>().velocity = Vector3.zero;
            ball.GetComponent<CircleCollider2D>().enabled = false;
        }
        Vector3 currentpos = ball.transform.position;
        float dealtime = 0;
        // The lerp factor is dealtime × 0.5, so the move takes two seconds; velocity is zeroed
        // each frame so physics does not fight the move.
        while (dealtime * 0.5f < 1)
        {
            if (ball != null)
            {
                ball.GetComponent<Rigidbody2D>().velocity = Vector3.zero;
            }
            // If the ball is destroyed mid-move, the coroutine stops and no result is shown.
            if (ball == null) yield break;
            dealtime += Time.deltaTime;
            if (ball != null)
            {
                ball.transform.position = Vector3.Lerp(currentpos, GoalTr.position, dealtime * 0.5f);
            }
            yield return null;
        }
        if(GlobalManager.isRealCustom)
        {
            yield break;
        }
        if (GlobalManager.IsCustom)
        {
            if(custommapsavepopup == null)
            {
                custommapsavepopup = PopupCreate.CustomMapSavePopup(new Popup.VoidDelegate(() =>
                {
                    SceneManager.LoadScene(@"Lobby");
                })); 
            }
        }
        else if (!GlobalManager.IsCustom)
        {
            if (GlobalManager.IsOtherCustomMap)
            {
                PopupCreate.RecommendPopup(GlobalManager.CurrentCustomMapInfo.RecoCnt, GlobalManager.IsRecommendPossible);
            }
            else
            {
                if (objCtrl == null) objCtrl = GetComponentInParent<ObjectCtrl>();
                // Success needs both IsFinishResult and this being the ExitObject; any other case
                // calls StageFinish(false, false).
                if (GlobalManager.IsFinishResult() && objCtrl.ObjectNum == eOBJ.ExitObject)
                {
                    bool isPopupUse = false;
                    StageScore score = GlobalManager.UserStageScore.Find(x => x.Stage == GlobalManager.StageNum);
                    if (score != null)
                    {
                        // isPopupUse is set only when a stored score exists for this stage and the
                        // current score beats it, so a first clear leaves it false.
                        if (score.Score < GlobalManager.Score)
                        {
                            isPopupUse = true;
                        }
                    }
                    UIManager.Instance.StageFinish(true, isPopupUse);
                    // The gifticon post runs only inside the score post's callback, and it resets
                    // the gifticon type to 0 in its own callback.
                    WebApi.Instance.Web_Post_StageScore(() => {
                        if (GlobalManager.currentGameGifticonType != 0)
                        {
                            WebApi.Instance.Web_Post_Gifticon(GlobalManager.currentGameGifticonType, () =>
                            {
                                GlobalManager.currentGameGifticonType = 0;
                            });
                        }
                    });
                }
                else
                {
                    UIManager.Instance.StageFinish(false, false);
                }
                WebApi.Instance.Web_Get_Rank(GlobalManager.StageNum);
            }
        }
       
        
    }
}
