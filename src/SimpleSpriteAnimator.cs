/*
 * Implements SimpleAnimator's SetImage hook by assigning the sprite to the SpriteRenderer cached
 * in Awake.
 */
using UnityEngine;

[RequireComponent(typeof(SpriteRenderer))]
public class SimpleSpriteAnimator : SimpleAnimator
{
	private SpriteRenderer spriteRenderer;

	void Awake()
	{
		spriteRenderer = GetComponent<SpriteRenderer>();
	}

	protected override void SetImage(Sprite sprite)
	{
		spriteRenderer.sprite = sprite;
	}
}
