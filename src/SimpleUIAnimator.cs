/*
 * Implements SimpleAnimator's SetImage hook for UI by writing the sprite to a cached Image.
 */
using UnityEngine;
using UnityEngine.UI;

[RequireComponent(typeof(Image))]
public class SimpleUIAnimator : SimpleAnimator
{
	private Image image;

	void Awake()
	{
		image = GetComponent<Image>();
	}

	protected override void SetImage(Sprite sprite)
	{
		image.sprite = sprite;
	}
}
