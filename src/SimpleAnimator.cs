using UnityEngine;

/// <summary>
/// Loops through frames at frameRate, handing each one to SetImage.
/// </summary>
public abstract class SimpleAnimator : MonoBehaviour
{
	public Sprite[] frames;
	public float frameRate = 12f;

	private float elapsed;

	void Update()
	{
		if (frames.Length == 0)
			return;

		elapsed += Time.deltaTime;
		SetImage(frames[(int)(elapsed * frameRate) % frames.Length]);
	}

	protected abstract void SetImage(Sprite sprite);
}
