using UnityEngine;
using UnityEngine.UI;

public class highscore : MonoBehaviour
{
    public static int score;
    public static int highestscore;
    Text text;
    // Start is called before the first frame update
    void Start()
    {
        // The static value persists under "highestscore", a different key from Menu's "HighScore".
        highestscore = PlayerPrefs.GetInt("highestscore", highestscore);
        text = GetComponent<Text>();
        score = 0;
        text.text = highestscore.ToString();
    }

    // Update is called once per frame
    void Update()
    {
        // score is set every frame by PlayerController, so a new best is saved as soon as it is
        // reached.
        if(score > highestscore)
        {
            highestscore = score;
            text.text = score + "";
            PlayerPrefs.SetInt("highestscore", highestscore);
            PlayerPrefs.Save();
        }
    }
}
