/*
 * Spins the object steadily around its z axis from Start onward, and Init registers it with
 * GameManager unless custom mode is on. PlayAnimation plays a clip in unscaled time, moves all
 * child sprites to the Effect sorting layer and keeps a callback. AnimationFinishCall undoes those
 * changes, runs the callback, then five seconds later replays ExitInit and clears both exit-block
 * skill flags.
 */
using UnityEngine;
using System.Collections;

public class OrbitExit : MonoBehaviour
{
    public ObjectCtrl objCtrl;
    Animator anim;

    //Exit out Animation
    public GameObject prefabExitSkillButton;

    private System.Action callbackAction;

    /// <summary>
    /// Rotation speed in degrees per second; 30 gives one full turn every 12 seconds.
    /// </summary>
    public float a = 30;

    void Awake()
    {
        anim = this.GetComponent<Animator>();
    }

    // Use this for initialization
    void Start()
    {
        StartCoroutine(Orbit_Object());
    }

    public void Init()
    {
        if (GlobalManager.IsCustom == false)
            MonoSingleton<GameManager>.Instance.AddExitObject(this);
    }

    IEnumerator Orbit_Object()
    {
        float dealtime = 0;
        while (true)
        {
            dealtime += Time.deltaTime;
            transform.Rotate(new Vector3(0, 0, a) * Time.deltaTime);

            yield return null;
        }
    }

    /// <summary>
    /// Animation
    /// </summary>
    /// <param name="anikey">애니메이션 Key값</param>
    /// <param name="action">애니매이션이 끝났을 때 call 하는 Callback 함수</param>
    public void PlayAnimation(string anikey, System.Action action = null)
    {
        if (null != anim)
        {
            // Unscaled time lets the clip play even while Time.timeScale is zero.
            anim.updateMode = AnimatorUpdateMode.UnscaledTime;
            anim.Play(anikey, 0, 0);


            SpriteRenderer[] sprenders = this.GetComponentsInChildren<SpriteRenderer>(true);

            for (int i = 0; i < sprenders.Length; i++)
            {
                sprenders[i].sortingLayerName = "Effect";
            }

            // A null action keeps any earlier stored callback rather than clearing it.
            if (null != action)
            {
                this.callbackAction = action;
            }
        }
    }

    private void AnimationFinishCall()
    {
        if(null != anim)
        {
            anim.updateMode = AnimatorUpdateMode.Normal;
        }

        SpriteRenderer[] sprenders = this.GetComponentsInChildren<SpriteRenderer>(true);

        for (int i = 0; i < sprenders.Length; i++)
        {
            // Layer ID 0 is the default layer, undoing the Effect layer set in PlayAnimation.
            sprenders[i].sortingLayerID = 0;
        }

        if(null != this.callbackAction)
        {
            this.callbackAction();
        }

        StartCoroutine(CoSkillEnd(5f));

    }

    IEnumerator CoSkillEnd(float time)
    {
        // The body runs only once, since yield break ends the coroutine after the first wait.
        while(true)
        {
            yield return new WaitForSeconds(time);
            if (null != anim)
            {
                anim.Play("ExitInit", 0 , 0);
            }

            MonoSingleton<GameManager>.Instance.isExitBlockSkillOn = false;
            MonoSingleton<GameManager>.Instance.isFailExitBlockSkillOn = false;
            yield break;
        }
    }
}
