/*
 * Patrols an item left and right around its start point and hides it when it is used up. If
 * bRespwan is set, the item reappears after a delay. InitializeStart records the anchor position
 * and shows the item. Update bounces it within original_pos.x ± distance, and wall, boundary or
 * trigger contacts flip its direction. Disable hides the sprite, collider and children, and the
 * Enable coroutine restores them.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class BItem : InitializeBase
{
    public bool isMovable;
    public float moveSpeed = 1f;
    public Vector3 original_pos;
    public float distance;
    private int ConvertDirection = 1;
    public bool bRespwan;
    public Animation refillPlay;

    public override void InitializeStart()
    {
        // Built from a Vector2, so the stored z is 0.
        original_pos = new Vector2(gameObject.transform.position.x, gameObject.transform.position.y);
        GetComponent<SpriteRenderer>().enabled = true;
        GetComponent<Collider2D>().enabled = true;
    }
    // Update is called once per frame
    void Update()
    {
        // Disable turns the renderer off, so a hidden item also stops patrolling.
        if (isMovable && gameObject.GetComponent<Renderer>().enabled)
        {
            // Example: anchor x 0 and distance 2 turn the item back once x passes 2 or drops below
            // -2.
            if (transform.position.x > original_pos.x + distance)
            {
                ConvertDirection = -1;
            }
            else if (transform.position.x < original_pos.x - distance)
            {
                ConvertDirection = 1;
            }
            transform.Translate(moveSpeed * Time.deltaTime * ConvertDirection, 0, 0);
        }
    }

    private void OnCollisionEnter2D(Collision2D col)
    {
        if (col.gameObject.tag == "Wall" || col.gameObject.tag == "Boundary")
        {
            // A flip here can be undone next frame by the range check if the item is still inside
            // its range.
            ConvertDirection *= -1;
        }
    }

    private void OnTriggerEnter2D(Collider2D other)
    {
        if (other.tag == "Wall" || other.tag == "Boundary" || other.tag == "trigger")
        {
            ConvertDirection *= -1;
        }
    }

    public void Disable()
    {
        GetComponent<SpriteRenderer>().enabled = false;
        GetComponent<Collider2D>().enabled = false;


        if(transform.childCount > 0)
        {
            for (int i = 0; i < transform.childCount; i++)
            {
                transform.GetChild(i).gameObject.SetActive(false);
            }
        }


        if (bRespwan)
        {
            // Started by name, so the private Enable coroutine runs only for respawning items.
            StartCoroutine("Enable");
        }
    }

    IEnumerator Enable()
    {
        yield return new WaitForSeconds(5f);
        GetComponent<SpriteRenderer>().enabled = true;
        GetComponent<Collider2D>().enabled = true;

        // Played on every respawn, so refillPlay needs a value whenever bRespwan is true.
        refillPlay.Play();

        if (transform.childCount > 0)
        {
            for (int i = 0; i < transform.childCount; i++)
            {
                transform.GetChild(i).gameObject.SetActive(true);
            }
        }
    }
}
