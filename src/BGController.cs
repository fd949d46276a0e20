/*
 * Keeps a horizontal strip of background tiles covering the camera view, using a fixed pool of ten
 * objects. Start lays tiles edge to edge from the left screen edge until one lies wholly past the
 * right edge. After that, each frame, Update retires the leftmost tile once it has left the view
 * and appends a tile after the rightmost once that one is no longer fully off screen. bgObjects
 * holds the inactive tiles and bgList holds the placed ones in left-to-right order.
 */
using System.Collections.Generic;
using UnityEngine;

public class BGController : MonoBehaviour
{
    public float bgHeight;
    public Camera cam;
    public List<Sprite> baseBGSprites = new List<Sprite>();
    public GameObject baseBGObject;

    private List<GameObject> bgObjects = new List<GameObject>();
    private List<GameObject> bgList = new List<GameObject>();

    // Start is called before the first frame update
    void Start()
    {
        for (int i = 0; i < 10; i++)
        {
            bgObjects.Add(Instantiate(baseBGObject, new Vector2(0, bgHeight), Quaternion.identity, transform));
            bgObjects[i].GetComponent<SpriteRenderer>().sprite = baseBGSprites[Random.Range(0, baseBGSprites.Count)];
            bgObjects[i].SetActive(false);
        }

        bgList.Add(bgObjects[0]);
        // The first tile's centre sits on the left screen edge, so its left half starts off
        // screen.
        bgList[0].transform.position = new Vector2(cam.ScreenToWorldPoint(new Vector2(0, 0)).x, bgHeight);
        bgList[0].SetActive(true);
        bgObjects.RemoveAt(0);

        int ID = 0;
        while (!outsideScreen(bgList[ID]))
        {
            bgList.Add(bgObjects[0]);
            // Tiles are spaced by their collider width: with x = -9 and width 4, the next centre
            // is at -5 and the two tiles touch edge to edge.
            bgList[ID + 1].transform.position = new Vector2(bgList[ID].transform.position.x + bgList[ID].GetComponent<BoxCollider2D>().size.x, bgHeight);
            bgList[ID + 1].SetActive(true);
            bgObjects.RemoveAt(0);
            ID++;
        }
    }

    // Update is called once per frame
    void Update()
    {
        GameObject bg = bgList[0];
        // At most one tile is recycled and at most one is added per frame.
        if (outsideScreen(bg))
        {
            bgList.RemoveAt(0);
            bg.SetActive(false);
            bgObjects.Add(bg);
        }

        bg = bgList[bgList.Count - 1];
        if (!outsideScreen(bg))
        {
            bgList.Add(bgObjects[0]);
            bgList[bgList.Count - 1].transform.position = new Vector2(bg.transform.position.x + bg.GetComponent<BoxCollider2D>().size.x, bgHeight);
            bgList[bgList.Count - 1].SetActive(true);
            bgObjects.RemoveAt(0);
        }
    }

    private bool outsideScreen(GameObject obj)
    {
        // Compares the collider's half-width extent with the world x of both screen edges. For
        // example, centre -12 and width 4 give a right edge of -10, which is past a left screen
        // edge of -9.
        if (obj.transform.position.x - (obj.GetComponent<BoxCollider2D>().size.x / 2) > cam.ScreenToWorldPoint(new Vector2(cam.pixelWidth, 0)).x ||
            obj.transform.position.x + (obj.GetComponent<BoxCollider2D>().size.x / 2) < cam.ScreenToWorldPoint(new Vector2(0, 0)).x)
        {
            return true;
        }
        return false;
    }
}
