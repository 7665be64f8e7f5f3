/*
 * Pushes the player ball toward PointTr with strength Power whenever any collider enters this
 * trigger.
 */
using System.Collections;
using UnityEngine;

public class ADcceleration : MonoBehaviour
{
    public Transform PointTr;

    public float Power;
    private Vector3 dir;

    public GameObject spriteon;
    // Use this for initialization
    void Start()
    {
        // Computed once in Start, so moving either transform later does not change the push
        // direction.
        dir = PointTr.position - this.transform.position;
        dir = dir.normalized;
      
    }

    private void OnTriggerEnter2D(Collider2D collision)
    {
       
        BallCtrl b = GameManager.Instance.PlayerBall.GetComponent<BallCtrl>();
        b.ForceBall(dir,Power);

    }
    IEnumerator LedOff()
    {
        spriteon.SetActive(true);
        yield return new WaitForSeconds(1.2f);
        spriteon.SetActive(false);
    }
}
