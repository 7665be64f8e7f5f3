/*
 * Drives the 2D ball. While the player holds the ball (Selectball, set by BallCtrl3D) and it has
 * not yet hit anything, each frame with the mouse button held resets its velocity and pushes it
 * toward the pointer. After release, FixedUpdate and each collision cap the squared speed at 2000.
 * Until the game ends, they also stop the ball from stalling by raising its squared speed to at
 * least 100. Collisions add a small random nudge, play a wall sound and spawn a pooled normal or
 * fever particle at the contact point.
 */
using UnityEngine;
using System.Collections;

public class BallCtrl : MonoBehaviour
{
    // 공 이동 관련
    public Rigidbody2D rb2D;
    /// <summary>
    /// Scales the pointer offset in Update's push, so the force grows with the ball's distance from
    /// the pointer.
    /// </summary>
    public float power;
    public ForceMode2D fm;
    /// <summary>
    /// Set by any trigger or collision; once true, the pointer no longer steers the ball.
    /// </summary>
    bool isShot = false;

    public Transform Balltr;
    public PhysicMaterial tf;

    public bool Selectball = false;

    public GameObject NormalEffectObj;
    public GameObject FeverEffectObj;

    double bestSpeed;
    /// <summary>
    /// Compared with sqrMagnitude, so it is a squared speed and the floor on speed itself is 10.
    /// </summary>
    const float minspeed = 100f;

    bool FirstClick = false;
    /// <summary>
    /// Cleared on the first held frame. This limits the shot sound to once and marks the ball as
    /// launched for the speed rules.
    /// </summary>
    bool isFirstPress = true;

    float feverforce;
    float rbforce;

    void Start()
    {
        rb2D = this.GetComponent<Rigidbody2D>();
        tf = this.GetComponent<Collider>().material;
        
        // 공 튕김 효과
        if (tf == null)
        {
            Debug.Log("null");
            return;
        }
            

        if (tf != null)
        {
            Debug.Log("NULL X");
            return;
        }
    }


    void Update()
    {
        if (isShot == false && Selectball)
        {
            if (Input.GetMouseButton(0))
            {
                if (isFirstPress)
                {
                    if (MonoSingleton<SoundManager>.Instance)
                    {
                        MonoSingleton<SoundManager>.Instance.ShotBall();
                    }
                            
                    isFirstPress = false;
                }

                Vector2 firstPos = Camera.main.ScreenToWorldPoint(Input.mousePosition);
                Vector2 myPos = this.transform.position;
                Vector2 newPos = firstPos - myPos;
                // Zeroing first makes each frame's push depend only on where the pointer is now,
                // not on speed built up earlier.
                rb2D.velocity = Vector2.zero;
                rb2D.AddForce(newPos * power, fm);

                UIManager.Instance.PushBall.SetActive(false);
            }
        }
    }

    void FixedUpdate()
    {
        if (rb2D.velocity.sqrMagnitude > 2000)
        {
            // Scales velocity by the root of 2000 over the squared speed. For example, a squared
            // speed of 4000 gives a factor of about 0.71, which leaves a squared speed of 2000.
            rb2D.velocity *= Mathf.Sqrt(2000 / rb2D.velocity.sqrMagnitude);
        }

        if(Selectball == false && isFirstPress == false && MonoSingleton<GameManager>.Instance.isGameEnd == false)
        {
            if (rb2D.velocity == Vector2.zero)
            {
                // A stopped ball gets velocity (1, 1), a squared speed of 2. On the next step the
                // floor below scales it by the root of 50, about 7.07, to roughly (7.07, 7.07).
                rb2D.velocity = Vector2.one;
            }
            else if (rb2D.velocity.sqrMagnitude < minspeed)
            {
                // For example, a squared speed of 25 gives a factor of 2, which leaves a squared
                // speed of 100.
                rb2D.velocity *= Mathf.Sqrt(minspeed / rb2D.velocity.sqrMagnitude);
            }
        }

        Debug.Log("sqrmagnitude : " + rb2D.velocity.sqrMagnitude + " // x : " + rb2D.velocity.x + " // y : " + rb2D.velocity.y);
    }

    void OnTriggerEnter2D(Collider2D collision)
    {
        isShot = true;
    }

    /// <summary>
    /// The random nudge of up to 0.2 on each axis runs first, so the cap and floor below apply to
    /// the nudged velocity.
    /// </summary>
    void OnCollisionEnter2D(Collision2D collision)
    {
        // 일반 파티클과 피버타임 파티클의 차이
        KeepOnPower();

        isShot = true;

        if (collision.gameObject.tag == "WALL")
        {
            MonoSingleton<SoundManager>.Instance.WallPlaySound();
        }
                      
		// Both branches depend on a normal particle being available from the pool; the fever
		// branch then takes its particle from the fever pool instead.
		if (ObjectPoolManager.Instance.GetNormalParticle() != null)
        {
            if (GlobalManager.Fever == false)
            {
                GameObject obj = ObjectPoolManager.Instance.GetNormalParticle();

                // The first contact point gives the spawn position; with no contacts nothing is
                // spawned.
                if (collision.contacts.Length >= 1)
                {
					if (obj == null) { return; }

					obj.transform.position = collision.contacts[0].point;
					obj.SetActive(true);

					ParticleSystem particle = obj.GetComponent<ParticleSystem>();
                    particle.Play();

                    ParticleTime pTime = obj.GetComponent<ParticleTime>();
                    pTime.Init();
                }
            }
            else if (GlobalManager.Fever == true)
            {
				GameObject obj = ObjectPoolManager.Instance.GetFeverParticle();

                if (collision.contacts.Length >= 1)
                {
					if (obj == null) { return; }

                    obj.transform.position = collision.contacts[0].point;
					obj.SetActive(true);

					ParticleSystem particle = obj.GetComponent<ParticleSystem>();
                    particle.Play();

                    ParticleTime pTime = obj.GetComponent<ParticleTime>();
                    pTime.Init();
                }
                    
                                      
            }
        }

        if (rb2D.velocity.sqrMagnitude > 2000)
        {
            rb2D.velocity *= Mathf.Sqrt(2000 / rb2D.velocity.sqrMagnitude);
        }

        if (Selectball == false && isFirstPress == false && MonoSingleton<GameManager>.Instance.isGameEnd == false)
        {
            // The first collision after release marks the ball as rolling in GameManager.
            if (MonoSingleton<GameManager>.Instance.isRollTheBall == false)
            {
                MonoSingleton<GameManager>.Instance.isRollTheBall = true;   
            }

            // A stopped ball is not restarted here; FixedUpdate gives it the (1, 1) velocity
            // instead.
            if (rb2D.velocity != Vector2.zero)
            {
                if (rb2D.velocity.sqrMagnitude < minspeed)
                {
                    rb2D.velocity *= Mathf.Sqrt(minspeed / rb2D.velocity.sqrMagnitude);
                }
            }
        }
    }

    void Orbit_Rotation()
    {
        float x = Random.Range(1f, 50f);
        float y = Random.Range(1f, 50f);

        Balltr.Rotate(new Vector3(x, y, 0) * Time.deltaTime * 3);
    }

    public void KeepOnPower()
    {
        float x = Random.Range(-0.2f, 0.2f);
        float y = Random.Range(-0.2f, 0.2f);

        rb2D.velocity += new Vector2(x, y);
    }

    // 목표는 만약 공이 3배속이 싹 넘어가면 그때 배속을 조정하는 것
    void LimitSpeed()
    {
        // Fever speed is never limited here.
        if(GlobalManager.Fever)
        {
            return;
        }

        float sqrSpeed = rb2D.velocity.sqrMagnitude;

        if(sqrSpeed > 1000)
        {
            StartCoroutine(CoLimitSpeed());
        }
    }

    /// <summary>
    /// Halves velocity once, then once per frame while the squared speed stays above 1000. Halving
    /// a speed quarters its square, so a squared speed of 4000 reaches 1000 after the first halving
    /// and the loop never runs.
    /// </summary>
    IEnumerator CoLimitSpeed()
    {
        rb2D.velocity = rb2D.velocity * 0.5f;

        while (rb2D.velocity.sqrMagnitude > 1000)
        {
            rb2D.velocity *= 0.5f;

            yield return null;
        }

        yield return null;
    }

    void Swipe()
    {
        Debug.Log("##");
        Vector2 startPos = Vector2.zero;
        Vector2 endPos = Vector2.zero;

        // 첫번째 스와이프
        if (Input.GetMouseButtonDown(0) && FirstClick == false && isShot == false)
        {
            startPos = Camera.main.ScreenToWorldPoint(Input.mousePosition);
            FirstClick = true;
        }

        if (Input.GetMouseButtonUp(0) && FirstClick && isShot == false)
        {
            endPos = Camera.main.ScreenToWorldPoint(Input.mousePosition);
            Vector2 dragVector = startPos - endPos;
            Debug.Log(dragVector);
            
            // Negating start minus end pushes the ball along the drag, from the start point toward
            // the end point.
            rb2D.AddForce(dragVector * power * -1, fm);
            isShot = true;
        }
    }

    public void ForceBall(Vector2 direction, float power)
    {
        // An impulse changes velocity at once by direction times power, divided by the body's
        // mass.
        rb2D.AddForce(direction * power,ForceMode2D.Impulse);
    }

    public void Ac_De_celeration(float power)
    {
        // A factor of 0.5 halves the speed, 2 doubles it and 0 stops the ball.
        rb2D.velocity = rb2D.velocity * power;
    }

    public void FeverAc_De(bool isFever)
    {
        // A ball at rest is left at rest, since it has no direction to speed up in.
        if(rb2D != null && rb2D.velocity != Vector2.zero)
        {
            // Sets any moving ball's squared speed to exactly 2000, raising or lowering it; for
            // example, a squared speed of 500 is scaled by 2.
            rb2D.velocity *= Mathf.Sqrt(2000 / rb2D.velocity.sqrMagnitude);
        }
    }
}
