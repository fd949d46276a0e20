/*
 * Runs the player: a constant forward speed plus horizontal input, a score that grows with time,
 * and a hit counter that drives the animator. Collisions with layer 0 raise state, and state falls
 * back by one after each stateDecay seconds without a new hit. The fifth accumulated hit ends the
 * run, which freezes the score, saves a new "HighScore" and returns to the "Menu" scene five
 * seconds later. Each frame the score is also written to highscore.score.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class PlayerController : MonoBehaviour
{
    private float score;
    public int scoreDisplay;

    public float levelSpeed;
    public float speed;
    public float stateDecay;
    private float stateTimer;
    private float endGameTimer;

    private bool endState;
    private int state;
    private bool getInput;
    private float moveInput;

    private Rigidbody2D rb;
    private Animator anim;
    private AudioSource Audio;

    public Text text;
    public Text GameOver;
    public AudioClip GameOverSound;
    // Start is called before the first frame update
    void Start()
    {
        rb = GetComponent<Rigidbody2D>();
        anim = GetComponent<Animator>();
        Audio = GetComponent<AudioSource>();
        state = 0;
        getInput = true;
        score = 0;
        endState = false;
    }

    // Update is called once per frame
    void Update()
    {
        if(stateTimer > 0)
        {
            stateTimer -= Time.deltaTime;
        }
        if(endGameTimer > 0)
        {
            endGameTimer -= Time.deltaTime;
        }
        if(endGameTimer <= 0 && endState)
        {
            SceneManager.LoadScene("Menu");
        }

        if(stateTimer <= 0 && state > 0)
        {
            state -= 1;
            stateTimer = stateDecay;
        }

        if (!endState)
        {
            // Adds 100 points per second; scoreDisplay truncates, so 2.5 s gives 250.
            score += Time.deltaTime * 100;
            scoreDisplay = (int)score;
            highscore.score = scoreDisplay;
            text.text = scoreDisplay + "";
        }
        // Once input stops being read, moveInput keeps its last value, so FixedUpdate keeps
        // applying that steering.
        if (getInput)
        {
            moveInput = Input.GetAxisRaw("Horizontal");
        }

        anim.SetInteger("State", state);
    }

    private void FixedUpdate()
    {
        // GetAxisRaw gives -1, 0 or 1 for keys, so with levelSpeed 5 and speed 3, holding right
        // gives 8 and holding left gives 2. Vertical velocity is left to physics.
        rb.velocity = new Vector2(levelSpeed + (moveInput * speed), rb.velocity.y);
    }

    private void OnCollisionEnter2D(Collision2D collision)
    {
        if(collision.gameObject.layer == 0 && !endState)
        {
            ++state;
            Audio.Play();
            stateTimer = stateDecay;
            // Reaching state 5 takes five hits that each land before the previous one has decayed
            // away.
            if(state == 5)
            {
                StartCoroutine("endGame");
            }
        }
    }

    private void endGame()
    {
        endState = true;
        endGameTimer = 5;
        GameOver.gameObject.SetActive(true);
        Audio.clip = GameOverSound;	
        Audio.Play();
        anim.SetInteger("State", state);
        // Enlarges the player fivefold and removes its constraints so the torque can spin it.
        transform.localScale *= 5;
        getInput = false;
        rb.constraints = RigidbodyConstraints2D.None;
        rb.AddTorque(-100);
        // A stored value of 0 is treated as no record, so it is always replaced.
        if(PlayerPrefs.GetInt("HighScore") == 0 || scoreDisplay > PlayerPrefs.GetInt("HighScore"))
        {
            PlayerPrefs.SetInt("HighScore", scoreDisplay);
        }
    }
}
