using System.Collections.Generic;
using UnityEngine;
using System;

public class SearchWave : Wave
{
	public RangeFloat pitchRange;
	public AnimationCurve pitchCurve;

	private WorldControl worldControl;

	private HashSet<Node> recentClairvoyanceNodes;
	private AudioSource audioSource;

	private void Awake()
	{
		base.Awake();
		audioSource = GetComponent<AudioSource>();
		worldControl = FindObjectOfType<WorldControl>();
		recentClairvoyanceNodes = new HashSet<Node>();
	}

	public override void InitWave(Vector2 position, float maxSize, float duration)
	{
		base.InitWave(position, maxSize, duration);

		// The infected-node percentage goes through pitchCurve, and the result is then mapped into
		// pitchRange.
		audioSource.pitch = pitchRange.GetAt(pitchCurve.Evaluate(worldControl.GetNodeInfectPercent()));
		audioSource.Play();
	}

	public override void SetColour()
	{
		waveColour = GlobalColour.search;
		waveColour.a = waveAlpha;
	}

	private void Update()
	{
		//basically, if you scan a node then ge the clairvoyace perk, it will show every other node on that chain. Basically as if every node is showing 
		//so you can see where they might be.
		if(recentClairvoyanceNodes != null)
		{
			foreach (var node in recentClairvoyanceNodes)
			{
				node.visibilityAmount = 1;
			}
		}
	}

	public override void DestroyWave()
	{
		base.DestroyWave();
		// Emptying the set means Update stops forcing those chains visible once the wave is gone.
		recentClairvoyanceNodes.Clear();
	}

	private void OnTriggerEnter2D(Collider2D other)
	{
		if (other.CompareTag("Node") && MultiEnumHelper.Has(worldControl.modsPurchased, ModType.Clairvoyance))
		{
			var node = other.GetComponent<Node>();
			// Nodes already gathered are skipped, so each chain is collected only once per wave.
			if (recentClairvoyanceNodes.Contains(node))
				return;
			recentClairvoyanceNodes.UnionWith(node.GetChain());
		}
	}

	private void OnTriggerStay2D(Collider2D other)
	{
		// Without Clairvoyance, only the nodes the wave is touching are revealed, and this repeats
		// every physics step they overlap.
		if(other.CompareTag("Node") && !MultiEnumHelper.Has(worldControl.modsPurchased, ModType.Clairvoyance))
		{
			other.GetComponent<Node>().visibilityAmount = 1;
		}
	}
}
