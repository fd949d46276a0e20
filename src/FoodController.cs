/*
 * Launches pooled food objects from its own position at a steadily rising rate. Start creates 30
 * inactive copies. Update counts down two timers: when the spawn timer expires it activates the
 * first pooled object with a random sprite and velocity, and when the rate timer expires it
 * shortens the spawn interval. destroyFood, called by Food on collision, deactivates the object
 * and returns it to the pool.
 */
using System.Collections.Generic;
using UnityEngine;

public class FoodController : MonoBehaviour
{
    public List<Sprite> foodSprites = new List<Sprite>();
    public GameObject baseFoodObject;

    private List<GameObject> foodObjects = new List<GameObject>();
    private List<GameObject> foodList = new List<GameObject>();

    private float foodCooldown;
    public float foodCooldownBase;

    private float foodRateCooldown;
    public float foodRateCooldownBase;

    // Start is called before the first frame update
    void Start()
    {
        for (int i = 0; i < 30; i++)
        {
            foodObjects.Add(Instantiate(baseFoodObject, transform.position, transform.rotation));
            foodObjects[i].GetComponent<Food>().controller = this;
            foodObjects[i].SetActive(false);
        }

        foodCooldown = foodCooldownBase;
        foodRateCooldown = foodRateCooldownBase;
    }

    // Update is called once per frame
    void Update()
    {
        foodCooldown -= Time.deltaTime;
        foodRateCooldown -= Time.deltaTime;

        if (foodCooldown <= 0)
        {
            GameObject food = foodObjects[0];
            food.SetActive(true);
            food.transform.position = transform.position;
            food.GetComponent<SpriteRenderer>().sprite = foodSprites[Random.Range(0, foodSprites.Count)];
            // Random.Range with floats includes both ends, so launches go rightward at 7 to 15 and
            // upward at 5 to 12.
            food.GetComponent<Food>().setForce(new Vector2(Random.Range(7f, 15f), Random.Range(5f, 12f)));
            foodList.Add(food);
            foodObjects.RemoveAt(0);

            // The timer is reset to the full interval rather than carrying over the overshoot, so
            // at most one food spawns per frame.
            foodCooldown = foodCooldownBase;
        }

        // Each rate period cuts 0.01 s from the interval while it is above 0.1; starting from 0.5,
        // reaching 0.1 takes about 40 periods.
        if (foodRateCooldown <= 0 && foodCooldownBase > 0.1f)
        {
            foodCooldownBase -= 0.01f;
            foodRateCooldown = foodRateCooldownBase;
        }
    }

    public void destroyFood(GameObject food)
    {
        food.SetActive(false);
        foodObjects.Add(food);
        foodList.Remove(food);
    }
}
