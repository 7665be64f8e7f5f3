/*
 * Counts collisions down from CountNum; at zero or below it spawns testtemp as a child and
 * destroys the parent object two seconds later.
 */
using System.Collections;
using UnityEngine;

public class BallDestroy : MonoBehaviour
{

    public int CountNum;
    public GameObject testtemp;
    /// <summary>
    /// Keeps a second destroy run from starting.
    /// </summary>
    bool destoryStart = false;

    private void OnCollisionEnter2D(Collision2D collision)
    {
        CountNum -= 1;
        if (CountNum <= 0 && !destoryStart)
        {
            StartCoroutine(DestroyObject());

        }
    }

    IEnumerator DestroyObject()
    {
        destoryStart = true;
        Instantiate(testtemp, this.transform);
        yield return new WaitForSeconds(2f);
        Destroy(this.transform.parent.gameObject);

    }


}
