/*
 * Scrolls the ground as a row of randomly chosen tile sprites drawn from a pool of ten objects
 * created as children at groundHeight. groundObjects holds the inactive tiles and groundList the
 * visible run, ordered left to right. Start fills the view from the left screen edge until one
 * tile lies wholly beyond the right edge. From then on, Update recycles the front tile once it
 * passes out of view and adds a tile at the back once the last one comes into view.
 */
using System.Collections.Generic;
using UnityEngine;

public class GroundController : MonoBehaviour
{
    public float groundHeight;
    public Camera cam;
    public List<Sprite> baseGroundSprites = new List<Sprite>();
    public GameObject baseGroundObject;

    private List<GameObject> groundObjects = new List<GameObject>();
    private List<GameObject> groundList = new List<GameObject>();

    // Start is called before the first frame update
    void Start()
    {
        for (int i = 0; i < 10; i++)
        {
            groundObjects.Add(Instantiate(baseGroundObject, new Vector2(0, groundHeight), Quaternion.identity, transform));
            groundObjects[i].GetComponent<SpriteRenderer>().sprite = baseGroundSprites[Random.Range(0, baseGroundSprites.Count)];
            groundObjects[i].SetActive(false);
        }

        groundList.Add(groundObjects[0]);
        // The first tile is centred on the left screen edge.
        groundList[0].transform.position = new Vector2(cam.ScreenToWorldPoint(new Vector2(0, 0)).x, groundHeight);
        groundList[0].SetActive(true);
        groundObjects.RemoveAt(0);

        int ID = 0;
        // The loop ends only after a tile lies completely off screen to the right, so one spare
        // tile always waits beyond the view.
        while (!outsideScreen(groundList[ID]))
        {
            groundList.Add(groundObjects[0]);
            // Each tile is placed one collider width after the previous one: centre 2 with width 6
            // puts the next centre at 8.
            groundList[ID + 1].transform.position = new Vector2(groundList[ID].transform.position.x + groundList[ID].GetComponent<BoxCollider2D>().size.x, groundHeight);
            groundList[ID + 1].SetActive(true);
            groundObjects.RemoveAt(0);
            ID++;
        }
    }

    // Update is called once per frame
    void Update()
    {
        GameObject ground = groundList[0];
        // Only one tile can leave and one can join per frame.
        if (outsideScreen(ground))
        {
            groundList.RemoveAt(0);
            ground.SetActive(false);
            groundObjects.Add(ground);
        }

        ground = groundList[groundList.Count - 1];
        if (!outsideScreen(ground))
        {
            groundList.Add(groundObjects[0]);
            groundList[groundList.Count-1].transform.position = new Vector2(ground.transform.position.x + ground.GetComponent<BoxCollider2D>().size.x, groundHeight);
            groundList[groundList.Count-1].SetActive(true);
            groundObjects.RemoveAt(0);
        }
    }

    private bool outsideScreen(GameObject obj)
    {
        // A tile counts as outside when its whole collider width lies beyond either screen edge.
        // With the right screen edge at 10, a tile at 13 with width 4 starts at 11 and is outside.
        if(obj.transform.position.x - (obj.GetComponent<BoxCollider2D>().size.x/2) > cam.ScreenToWorldPoint(new Vector2(cam.pixelWidth, 0)).x ||
            obj.transform.position.x + (obj.GetComponent<BoxCollider2D>().size.x / 2) < cam.ScreenToWorldPoint(new Vector2(0, 0)).x)
        {
            return true;
        }
        return false;
    }
}
