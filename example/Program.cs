// The host's part of Unity: builds the Menu and Game scenes in code, as their scene files would,
// runs the frames, and reads typed commands as the keyboard and the buttons.
using System.Linq;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

Scenes.Register();
// Application.Quit only raises quitting here, so this handler is what ends the process when the
// menu's quit is pressed.
Application.quitting += () => System.Environment.Exit(0);
// LoadScene only records the name; this Step builds the Menu through its registered builder and
// runs its first frame.
SceneManager.LoadScene("Menu");
Engine.Step();
Scenes.Print();
// After each typed line one screen line is printed; end of input ends the loop.
for (string line; (line = System.Console.ReadLine()) != null; Scenes.Print())
{
    switch (line.Trim())
    {
        // The ?. skips this when no Menu is active; the Step is needed because a requested scene
        // is built only at the start of the next frame.
        case "start": Object.FindObjectOfType<Menu>()?.startGame(); Engine.Step(); break;
        case "quit": Object.FindObjectOfType<Menu>()?.QuitGame(); break;
        // The axis stays as set across later frames until another command changes it, as a held
        // key would.
        case "left": Input.axes["Horizontal"] = -1; break;
        case "right": Input.axes["Horizontal"] = 1; break;
        case "stop": Input.axes["Horizontal"] = 0; break;
        // A number runs that many seconds of frames: 0.5 gives Math.Round(0.5 / 0.02) = 25 Steps;
        // any other text is ignored.
        default: if (float.TryParse(line, out var seconds)) Engine.Run(seconds); break;
    }
}

public static class Scenes
{
    public static void Register()
    {
        SceneManager.builders["Menu"] = BuildMenu;
        SceneManager.builders["Game"] = BuildGame;
    }

    // One line of the screen.
    public static void Print()
    {
        // Only active objects are found, so the GameOver text joins the line only once it is
        // shown.
        var line = SceneManager.GetActiveScene().name + string.Concat(Object.FindObjectsOfType<Text>().Select(t => $" | {t.gameObject.name}: {t.text}"));
        var player = Object.FindObjectOfType<PlayerController>();
        if (player != null) line += $" | x: {player.transform.position.x:0.0} | State: {player.GetComponent<Animator>().GetInteger("State")}";
        System.Console.WriteLine(line);
    }

    static void BuildMenu()
    {
        var menu = Add<Menu>("Menu");
        menu.gameObject.AddComponent<AudioSource>().clip = new AudioClip { name = "button" };
        menu.text = Add<Text>("Best");
    }

    static void BuildGame()
    {
        var player = Add<PlayerController>("Player");
        // Zero gravity keeps the player at its height, since each Step lowers velocity.y by 9.81 ×
        // gravityScale × deltaTime.
        player.gameObject.AddComponent<Rigidbody2D>().gravityScale = 0;
        player.gameObject.AddComponent<BoxCollider2D>();
        player.gameObject.AddComponent<Animator>();
        player.gameObject.AddComponent<AudioSource>().clip = new AudioClip { name = "hit" };
        player.GameOverSound = new AudioClip { name = "game over" };
        player.levelSpeed = 6;
        player.speed = 3;
        player.stateDecay = 3;
        player.text = Add<Text>("Score");
        player.GameOver = Add<Text>("GameOver");
        player.GameOver.text = "GAME OVER";
        player.GameOver.gameObject.SetActive(false);
        Add<Text>("Best").gameObject.AddComponent<highscore>();

        // The camera follows the player; the ground it shows catches all the food.
        var cam = Add<Camera>("Camera", -0.5f, 1, player.transform);
        // Half the visible width is 6 × 800 / 600 = 8, so the view spans 16 units around the
        // camera, which sits 0.5 left of and 1 above the player.
        cam.orthographicSize = 6;
        var ground = Add<GroundController>("Ground");
        ground.cam = cam;
        ground.groundHeight = -1;
        ground.baseGroundSprites = Sprites("grass", "stones");
        // Ground tiles are solid boxes that take part in contacts; background tiles are triggers,
        // which the contact check leaves out.
        ground.baseGroundObject = Tile("GroundTile", 8, false);
        var bg = Add<BGController>("Background");
        bg.cam = cam;
        bg.bgHeight = 2;
        bg.baseBGSprites = Sprites("hills", "clouds");
        bg.baseBGObject = Tile("BGTile", 0, true);

        // Thrown from behind the player.
        var thrower = Add<FoodController>("FoodController", -6, 0, player.transform);
        thrower.foodSprites = Sprites("apple", "burger", "cake");
        thrower.foodCooldownBase = 1;
        thrower.foodRateCooldownBase = 1;
        var food = Add<Food>("Food").gameObject;
        food.AddComponent<Rigidbody2D>().gravityScale = 2.5f;
        food.AddComponent<BoxCollider2D>().size = new Vector2(0.5f, 0.5f);
        food.AddComponent<SpriteRenderer>();
        // Inactive, the template gets no Start, Update or contacts, and copies made by Instantiate
        // start inactive too.
        food.SetActive(false);
        thrower.baseFoodObject = food;
    }

    static T Add<T>(string name, float x = 0, float y = 0, Transform parent = null) where T : Component, new()
    {
        var obj = new GameObject(name);
        obj.transform.parent = parent;
        obj.transform.localPosition = new Vector3(x, y);
        return obj.AddComponent<T>();
    }

    // Ten tiles cover the screen.
    static GameObject Tile(string name, int layer, bool trigger)
    {
        var tile = Add<SpriteRenderer>(name).gameObject;
        tile.layer = layer;
        var box = tile.AddComponent<BoxCollider2D>();
        box.size = new Vector2(2.5f, 1);
        box.isTrigger = trigger;
        tile.SetActive(false);
        return tile;
    }

    static System.Collections.Generic.List<Sprite> Sprites(params string[] names) => names.Select(n => new Sprite { name = n }).ToList();
}
