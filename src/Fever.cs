/*
 * Lights one fever sprite for each collision. When the last sprite lights, it sets the global
 * fever flag, turns fever on for the ball that hit, and gives UIManager a callback that undoes all
 * of this and resets the counter.
 */
using UnityEngine;

public class Fever : MonoBehaviour
{
    public GameObject[] FeverSprite;

    int num = 0;

    BallCtrl ball;

	void Start ()
    {
        for (int i = 0; i < FeverSprite.Length; i++)
        {
            FeverSprite[i].gameObject.SetActive(false);
        }
    }

    void OnCollisionEnter2D(Collision2D collision)
    {
        // The field is overwritten on every hit, including hits after all sprites are lit.
        ball = collision.gameObject.GetComponent<BallCtrl>();

        // While all sprites are lit, further hits change nothing until the end callback sets num
        // back to 0.
        if (num >= FeverSprite.Length) { return; }

        FeverSprite[num].SetActive(true);
        num++;

        // With three sprites, the third hit starts fever.
        if (num >= FeverSprite.Length)
        {
            FeverTime();
            BallCtrl feverBall = ball;
            UIManager.Instance.StartFeverTime(new System.Action(() =>
                {
                    GlobalManager.Fever = false;
                    // Uses the ball from the hit that started fever; later hits replace the field.
                    feverBall.FeverAc_De(false);
                    for (int i = 0; i < FeverSprite.Length; i++)
                        FeverSprite[i].gameObject.SetActive(false);
                    num = 0;
                }));
        }
    }
    /// <summary>
    /// Uses the ball stored by the most recent collision.
    /// </summary>
    public void FeverTime()
    {
        GlobalManager.Fever = true;
        ball.FeverAc_De(true);
    }
}
