/*
 * Captures a ball entering the trigger and slides it to PointTr in one second. It then spins the
 * base at a random speed for 1.5 seconds and fires the ball toward CannonTr with a weak push, then
 * a strong one 0.45 seconds later, while the rod animates. outCol stays disabled from capture
 * until 0.1 seconds after the strong push.
 */
using UnityEngine;
using System.Collections;

public class Cannon : MonoBehaviour
{
    public Transform PointTr;
    public Transform CannonTr;
    public Transform BaseTr;
    private BallCtrl ballctrl;
    public Transform RodTr;
    public float b;
    public GameObject outCol;

    private void OnTriggerEnter2D(Collider2D collision)
    {
        ballctrl = collision.GetComponent<BallCtrl>();
        ballctrl.Ac_De_celeration(0);
        StartCoroutine(moveBall());
        outCol.SetActive(false);
    }

    IEnumerator moveBall()
    {
       
        float dealtime = 0;

        Vector3 oripos = ballctrl.transform.position;
        while (dealtime < 1f)
        {
            dealtime += Time.deltaTime;

            // dealtime is the lerp factor directly, so the ball arrives after about one second.
            ballctrl.transform.position = Vector3.Lerp(oripos, PointTr.position, dealtime);
            yield return null;
        }
        dealtime = 0;

        Quaternion BaseQ = BaseTr.transform.rotation;
        // Over 1.5 s at 5 × speed degrees per second, the base turns about 7.5 to 375 degrees.
        float speed = Random.Range(1f, 50f);
        while (true)
        {
            dealtime += Time.deltaTime;
            if (dealtime > 1.5) { break; }
            BaseTr.Rotate(new Vector3(0, 0, speed) * Time.deltaTime * 5);
            yield return null;
        }
        StartCoroutine(RodRountine());
        Vector2 pv = CannonTr.position - ballctrl.transform.position;
        ballctrl.ForceBall(pv, 1.5f);
        yield return new WaitForSeconds(0.45f);
        ballctrl.ForceBall(pv, 20);
        yield return new WaitForSeconds(0.1f);
        outCol.SetActive(true);

    }

    IEnumerator RodRountine()
    {
        float dealtime = 0;
        // With b = 1 the product passes 0.5 at dealtime 0.5, so b becomes 1.5 and the loop ends
        // near dealtime 0.67; the field keeps 1.5 for later shots.
        while (dealtime * b < 1)
        {
            if (dealtime * b > 0.5f)
            {
                b = 1.5f;
            }
            dealtime += Time.deltaTime;
            Debug.Log("rod@@");
            RodTr.localScale = Vector3.Lerp(new Vector3(RodTr.localScale.x, 0, RodTr.localScale.z), new Vector3(RodTr.localScale.x, 1, RodTr.localScale.z), dealtime * b);
            yield return null;
        }
        yield return new WaitForSeconds(0.1f);
        RodTr.localScale = new Vector3(RodTr.localScale.x, 0, RodTr.localScale.z);

    }
}
