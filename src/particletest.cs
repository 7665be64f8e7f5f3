/*
 * Creates an inactive copy of zxc under this object on start. After that, Q stops and W plays its
 * particle system, and E activates the copy.
 */
using UnityEngine;

public class particletest : MonoBehaviour
{
    public GameObject zxc;

    public GameObject pa;

    private ParticleSystem particle;

    // Use this for initialization
    void Start ()
    {
        pa = GameObject.Instantiate(zxc);
        pa.transform.parent = transform;

        particle = pa.GetComponent<ParticleSystem>();

        pa.SetActive(false);
    }
	
	// Update is called once per frame
	void Update ()
    {

        if(Input.GetKeyDown(KeyCode.Q))
        {
            particle.Stop();
        }

        if (Input.GetKeyDown(KeyCode.W))
        {
            particle.Play();
        }

        if(Input.GetKeyDown(KeyCode.E))
        {
            pa.SetActive(true);
        }
    }
}
