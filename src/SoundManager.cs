/*
 * Plays game audio through three routes: a background source, a dedicated wall source, and a pool
 * of effect sources. Each effect takes the first pooled source that is not already playing. Effect
 * calls are dropped when effect sound is off or every pooled source is busy.
 */
using UnityEngine;

public class SoundManager : MonoSingleton<SoundManager>
{

    public AudioSource BGMSource;
    public AudioSource ObjectWallSource;
    public AudioSource ObjectButtonSource;

    public AudioSource[] EffectSource = null;

    public AudioClip[] ObjectAudio;

    public AudioClip ButtonAudio;
    public AudioClip ShotAudio;
    public AudioClip WallAudio;

    private void Start()
    {
        if (ObjectWallSource != null)
        {
            ObjectWallSource.clip = WallAudio;
        }
    }

    public void PlayBGM(bool isplay)
    {
        if (BGMSource != null)
        {
            if (isplay)
            {
                BGMSource.Play();
            }
            else
            {
                BGMSource.Stop();
            }
        }
    }

    public void PlayEffectSound(eOBJ obj)
    {
        if (!GlobalManager.isEffectSound)
            return;

        AudioSource source = SelectSource();

        if (source == null)
            return;

        // ObjectAudio is indexed by the enum value, so each eOBJ's clip sits at its numeric
        // position; values past the array end play nothing.
        if ((int)obj >= ObjectAudio.Length)
            return;

        // Exit and Object17 sounds are muted during fever, and each is also muted while its
        // matching exit-block skill is on.
        if (obj == eOBJ.ExitObject && GlobalManager.Fever)
            return;
        
        if (obj == eOBJ.Object17 && GlobalManager.Fever)
            return;

        if (obj == eOBJ.ExitObject && MonoSingleton<GameManager>.Instance.isExitBlockSkillOn)
            return;

        if (obj == eOBJ.Object17 && MonoSingleton<GameManager>.Instance.isFailExitBlockSkillOn)
            return;



        source.clip = ObjectAudio[(int)obj];
        source.Play();
    }

    AudioSource SelectSource()
    {
        if (EffectSource == null)
            return null;

        // Sources are checked in array order, so earlier ones are reused first; the method returns
        // null when all are busy.
        for (int i = 0; i < EffectSource.Length; i++)
        {
            if (!EffectSource[i].isPlaying)
            {
                return EffectSource[i];
            }
        }

        return null;
    }

    public void ShotBall()
    {
        if (!GlobalManager.isEffectSound)
            return;

        var source = SelectSource();

        if (source == null)
            return;

        source.clip = ShotAudio;
        source.Play();
    }

    public void WallPlaySound()
    {
        // The wall source bypasses both the effect-sound setting and the pool; its clip is set
        // once in Start.
        if (ObjectWallSource == null)
            return;

        ObjectWallSource.Play();
    }
}
