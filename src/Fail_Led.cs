/*
 * Makes a fail sign flicker by swapping its sprite between "fail" and "fail_1" after a random
 * delay.
 */
using UnityEngine;

public class Fail_Led : MonoBehaviour
{
	public UISprite f;
    private float dealtime = 0f;
    private float randomtime = 0f;
    private bool isLit = false;

	void Start ()
    {
        // This integer overload excludes its upper bound. The first delay is 1 or 2 seconds, and
        // later ones from Range(1, 2) are 1 second.
        randomtime = Random.Range(1, 3);
    }
	
	void Update ()
    {
        dealtime += Time.deltaTime;
        if(dealtime > randomtime)
        {
            dealtime = 0;
            randomtime = Random.Range(1, 2);
            if(isLit == false)
            {
                f.spriteName = "fail_1";
                isLit = true;
            }
            else if(isLit == true)
            {
                f.spriteName = "fail";
                isLit = false;
            }
        }
	}
}
