/*
 * A food projectile that, once launched by its FoodController, hands itself back to that
 * controller's pool on its first collision of any kind.
 */
using UnityEngine;

public class Food : MonoBehaviour
{
    public FoodController controller;
    private Rigidbody2D rb;

    // Update is called once per frame
    void Update()
    {
        
    }

    /// <summary>
    /// Sets the velocity directly rather than applying a force; the Rigidbody2D is fetched on first
    /// use and then cached.
    /// </summary>
    public void setForce(Vector2 force)
    {
        if(rb == null)
        {
            rb = GetComponent<Rigidbody2D>();
        }
        rb.velocity = force;
    }

    private void OnCollisionEnter2D(Collision2D collision)
    {
        controller.destroyFood(gameObject);
    }
}
