/*
 * Trigger zone that makes a hero invisible on entry, passing the zone's forbidden directions, and
 * visible again on exit.
 */
using Level;
using System.Collections.Generic;
using UnityEngine;

public class InvisibleZone : MonoBehaviour
{
	[SerializeField] private List<Vector2> forbiddenDirections;

	private void Start()
	{
			
	}

	private void OnTriggerEnter2D(Collider2D collision)
	{
		HeroInvisibility hero = collision.gameObject.GetComponent<HeroInvisibility>();
		// Colliders whose object has no HeroInvisibility are ignored.
		if (hero)
		{
			hero.SetInvisible(forbiddenDirections);
		}
	}

    private void OnTriggerExit2D(Collider2D collision)
    {
		HeroInvisibility hero = collision.gameObject.GetComponent<HeroInvisibility>();
		if (hero)
		{
			hero.SetVisible();
		}
	}
}
