/*
 * While the player ball stays in this trigger in play mode, it is pulled toward tr with strength
 * Power, or pushed away when Invert is set. Meanwhile the CircleLight entries light up one after
 * another in a loop.
 */
using UnityEngine;
using System.Collections;

public class GravityAction : MonoBehaviour
{
    public Transform tr;
    public float Power;
    public bool Invert;
    public GameObject[] CircleLight;
    void Start()
    {
        StartCoroutine(CircleLightOn());
    }

    void OnTriggerStay2D(Collider2D collision)
    {
        // Outside play mode the force is skipped; the lights still animate.
        if (GlobalManager.CustomRoomGameMod != eMod.Play) return;


        Vector2 v = Vector2.zero;
        if (!Invert)
        {
            v = tr.position - GameManager.Instance.PlayerBall.transform.position;

        }
        else if (Invert)
        {
            v = GameManager.Instance.PlayerBall.transform.position - tr.position;
        }
        BallCtrl b = GameManager.Instance.PlayerBall.GetComponent<BallCtrl>();
        b.ForceBall(v, Power);

    }
    IEnumerator CircleLightOn()
    {
        OffLight();
        int n = 0;
        while (true)
        {
            // Lit entries stay on as more light up; after the last one all turn off, with a 0.3 s
            // pause before restarting at index 0.
            CircleLight[n].gameObject.SetActive(true);
            yield return new WaitForSeconds(0.15f);
            n++;
            if (n >= CircleLight.Length)
            {
                OffLight();
                n = 0;
                yield return new WaitForSeconds(0.3f);
            }
        }
    }
    private void OffLight()
    {
        for (int i = 0; i < CircleLight.Length; i++)
        {
            CircleLight[i].gameObject.SetActive(false);
        }
    }
}
