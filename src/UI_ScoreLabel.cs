/*
 * Shows the running score on its own UILabel and, on normal stages, the stage goal. During fever,
 * each score update replays a scale tween. Start caches the UILabel and TweenScale from the same
 * GameObject, so ExecutionTW must not run before Start.
 */
using UnityEngine;
public class UI_ScoreLabel : MonoBehaviour
{
    //getcomponent
    private TweenPosition Tp;
    private UILabel ScoreLabel;

    TweenScale ts;
    public UILabel lbGoalScore;

    // Use this for initialization
    void Start()
    {
        ScoreLabel = GetComponent<UILabel>();
        ts = GetComponent<TweenScale>();
        ts.enabled = false;
        // Custom maps and other players' maps hide the goal label; other stages look up their goal
        // by StageNum in StageGoalList.
        if (GlobalManager.IsCustom || GlobalManager.IsOtherCustomMap)
        {
            lbGoalScore.gameObject.SetActive(false);
        }
        else
        {
            lbGoalScore.gameObject.SetActive(true);
            Goal goal = GlobalManager.StageGoalList.Find(x => x.Stage == GlobalManager.StageNum);
            lbGoalScore.text = goal.Score.ToString();
        }
    }

    public void ExecutionTW() {
            ScoreLabel.text = GlobalManager.Score.ToString();    //ui에 숫자표시

        // Calling PlayForward and then ResetToBeginning restarts the tween from its first frame on
        // every call during fever.
        if (GlobalManager.Fever)
        {
            ts.PlayForward();
            ts.ResetToBeginning();
            ts.enabled = true;
        }
    }
}
