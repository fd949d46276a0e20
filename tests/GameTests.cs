/*
 * Drives the scenes example/ builds through the engine's frames and checks the menu, movement,
 * score, food, hit state, game over and saved best scores. Each test loads a scene, runs frames
 * with Engine.Step or Engine.Run, then reads texts, positions, Animator state, sounds and
 * PlayerPrefs. Engine, scene and prefs state is static and shared, so parallel runs are turned
 * off.
 */
using System.Linq;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

// What the game does, in the scenes that example/ builds, run by the stand-in's frames.
public class GameTests
{
    public GameTests()
    {
        // Prefs, the steering axis and the scene builders are static and outlive each test, so
        // every test starts by resetting them; DeleteAll also removes the prefs file, so saved
        // scores start at 0.
        PlayerPrefs.DeleteAll();
        Input.axes["Horizontal"] = 0;
        Scenes.Register();
    }

    static void Load(string scene)
    {
        SceneManager.LoadScene(scene);
        Engine.Step();
    }

    static T Find<T>() => Object.FindObjectOfType<T>();
    static PlayerController Player => Find<PlayerController>();
    static int State => Player.GetComponent<Animator>().GetInteger("State");
    static string Text(string name) => Object.FindObjectsOfType<Text>().Single(t => t.gameObject.name == name).text;

    // A food from the thrower's prefab lands on the player.
    static GameObject Hit(int layer = 0)
    {
        var thrower = Find<FoodController>();
        // Placed on the player, the copy overlaps it at once; it starts inactive like its
        // template, so it is switched on below.
        var food = Object.Instantiate(thrower.baseFoodObject, Player.transform.position, Quaternion.identity);
        food.GetComponent<Food>().controller = thrower;
        food.layer = layer;
        food.SetActive(true);
        // 0.04 s is Math.Round(0.04 / 0.02) = 2 frames, enough for the overlap to raise
        // OnCollisionEnter2D.
        Engine.Run(0.04f);
        return food;
    }

    [Fact]
    public void MenuShowsSavedBestScore()
    {
        Load("Menu");
        Assert.Equal("0", Text("Best"));
        PlayerPrefs.SetInt("HighScore", 1234);
        Engine.Step();
        Assert.Equal("1234", Text("Best"));
    }

    [Fact]
    public void StartButtonPlaysSoundAndLoadsGame()
    {
        Load("Menu");
        Find<Menu>().startGame();
        Assert.True(Find<AudioSource>().isPlaying);
        Engine.Step();
        Assert.Equal("Game", SceneManager.GetActiveScene().name);
    }

    [Fact]
    public void QuitButtonQuits()
    {
        Load("Menu");
        bool quit = false;
        Application.quitting += () => quit = true;
        Find<Menu>().QuitGame();
        Assert.True(quit);
    }

    [Fact]
    public void PlayerRunsAtLevelSpeedAndSteers()
    {
        Load("Game");
        foreach (var (axis, speed) in new[] { (0, 6f), (1, 9f), (-1, 3f) })
        {
            Input.axes["Horizontal"] = axis;
            float x = Player.transform.position.x;
            Engine.Run(0.5f);
            // Speeds are levelSpeed 6 plus or minus speed 3: in 0.5 s the player moves 3, 4.5 and
            // 1.5 units, checked to two decimals.
            Assert.Equal(speed / 2, Player.transform.position.x - x, 2);
        }
    }

    [Fact]
    public void ScoreCountsHundredASecond()
    {
        Load("Game");
        int before = int.Parse(Text("Score"));
        Engine.Run(0.5f);
        // 0.5 s is 25 frames; at 100 a second that is 50, give or take one.
        Assert.InRange(int.Parse(Text("Score")) - before, 49, 51);
    }

    [Fact]
    public void FoodIsThrownEachCooldownWhichShortensDownToATenth()
    {
        Load("Game");
        var thrower = Find<FoodController>();
        // 1.1 s is 55 frames, past the first 1 s cooldown, so exactly one food is out and the
        // cooldown has shrunk from 1 to 0.99.
        Engine.Run(1.1f);
        var food = Assert.Single(Object.FindObjectsOfType<Food>());
        Assert.InRange(food.GetComponent<Rigidbody2D>().velocity.x, 7, 15);
        Assert.Contains(food.GetComponent<SpriteRenderer>().sprite, thrower.foodSprites);
        Assert.Equal(0.99f, thrower.foodCooldownBase, 3);

        thrower.foodCooldownBase = 0.1f;
        Engine.Run(1.1f);
        Assert.Equal(0.1f, thrower.foodCooldownBase);
    }

    [Fact]
    public void FoodVanishesOnTheGroundOrThePlayer()
    {
        Load("Game");
        Engine.Run(1.1f);
        var thrown = Find<Food>().gameObject;
        Engine.Run(1);
        Assert.False(thrown.activeSelf);
        Assert.False(Hit().activeSelf);
    }

    [Fact]
    public void FoodHitsRaiseTheStateWhichDecaysToZero()
    {
        Load("Game");
        Player.stateDecay = 0.3f;
        Hit();
        Hit();
        // Hit(8) gives the food the ground tiles' layer; with the state at 2 after three hits,
        // that hit does not count.
        Hit(8);
        Assert.Equal(2, State);
        Assert.Equal("hit", Player.GetComponent<AudioSource>().clip.name);
        Engine.Run(0.5f);
        Assert.Equal(1, State);
        Engine.Run(0.5f);
        Assert.Equal(0, State);
    }

    [Fact]
    public void FifthHitEndsTheGameAndSavesOnlyAHigherBestScore()
    {
        Load("Game");
        for (int i = 0; i < 5; i++) Hit();
        Assert.True(Player.GameOver.gameObject.activeSelf);
        Assert.Equal("game over", Player.GetComponent<AudioSource>().clip.name);
        Assert.Equal(5, Player.transform.localScale.x);
        Assert.NotEqual(0, Player.GetComponent<Rigidbody2D>().rotation);
        Assert.Equal(Player.scoreDisplay, PlayerPrefs.GetInt("HighScore"));

        string score = Text("Score");
        // After the game is over, steering right and a further hit change neither the speed of 6,
        // the state of 5 nor the score.
        Input.axes["Horizontal"] = 1;
        Hit();
        Engine.Run(1);
        Assert.Equal(5, State);
        Assert.Equal(score, Text("Score"));
        Assert.Equal(6, Player.GetComponent<Rigidbody2D>().velocity.x);
        Engine.Run(4);
        Assert.Equal("Menu", SceneManager.GetActiveScene().name);

        // A saved best above this game's score must survive a second game over.
        PlayerPrefs.SetInt("HighScore", 99999);
        Load("Game");
        for (int i = 0; i < 5; i++) Hit();
        Assert.Equal(99999, PlayerPrefs.GetInt("HighScore"));
    }

    [Theory]
    [InlineData("GroundTile")]
    [InlineData("BGTile")]
    public void TilesCoverTheScreenAsTheCameraMoves(string tile)
    {
        Load("Game");
        Find<FoodController>().gameObject.SetActive(false);
        var cam = Find<Camera>();
        for (int second = 0; second < 20; second++, Engine.Run(1))
        {
            var xs = Object.FindObjectsOfType<SpriteRenderer>().Where(r => r.gameObject.name == tile && r.sprite != null)
                .Select(r => r.transform.position.x).OrderBy(x => x).ToList();
            // Each tile is 2.5 wide, so its edges are 1.25 from its centre; the screen edges lie 8
            // either side of the camera.
            Assert.True(xs[0] - 1.25f <= cam.ScreenToWorldPoint(new Vector2(0, 0)).x);
            Assert.True(xs[^1] + 1.25f >= cam.ScreenToWorldPoint(new Vector2(cam.pixelWidth, 0)).x);
        }
    }

    [Fact]
    public void BestScoreTextRisesWithTheScoreAndIsSaved()
    {
        // The Best text in the Game scene reads the highestscore key, not the menu's HighScore.
        PlayerPrefs.SetInt("highestscore", 50);
        Load("Game");
        Assert.Equal("50", Text("Best"));
        Engine.Run(1);
        Assert.Equal(Text("Score"), Text("Best"));
        Assert.Equal(Player.scoreDisplay, PlayerPrefs.GetInt("highestscore"));
    }
}
