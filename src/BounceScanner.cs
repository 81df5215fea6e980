/*
 * Moves a scanner point diagonally inside a bounds rectangle, bouncing off its edges, and draws a
 * vertical and a horizontal line through it across the bounds. Each frame it checks wave colliders
 * under the point: a wave not yet detected triggers the purchased mod effects, a camera shake and
 * a sound, and any overlapping wave raises the security alert unless the state is already
 * AAAAAAAAAAAAAAA. StartScanning must run before the scanner moves, since it sets the bounds and
 * speed and resets the freeze and carrier state. The freeze and carrier coroutines share the
 * frozen and carrierQueued flags, so a carrier waits for a freeze to end, and frozenPercent scales
 * the movement speed.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class BounceScanner : Scanner
{
    /// <summary>
    /// Base speed set by StartScanning; SetSpeed offsets it by the security state to give
    /// currentSpeed.
    /// </summary>
    [HideInInspector] public float speed; // default speed
    [Header("//MOVEMENT SHIT")]
    public float chillSpeedMod = -4f;
    public float screamSpeedMod = 4f;
    public LayerMask waveMask;
    public LayerMask nodeMask;
    public float currentSpeed; // speed after state

    /// <summary>
    /// Each detection with the ViralChains mod adds this to slowAmount, which lowers the speed but
    /// never below slowMinSpeed.
    /// </summary>
    public float slowIncrement = 0.2f;
    public float slowMinSpeed = 1f;

    [Space] public float lineAlpha = 0.3f;
    public Color defaultColour = Color.white;

    public AudioClip detect;

    // freeze shit
	[Header("//FREEZE SHIT")]
	public float freezeDuration = 2f;
	public AnimationCurve freezeColourCurve;
	public Color freezeColour = Color.cyan;
	public AudioClip freezeSFX;

    // carrier shit
    [Header("//CARRIER SHIT")]
    public float carrierDuration = 1f;
    public Color carrierColour;

    Bounds bounds;
    Vector2 direction;

    LineRenderer xLine, yLine;
    SpriteRenderer dot;

    WorldControl worldControl;
    MapControl mapControl;
    AudioSource audioSource;

    /// <summary>
    /// Movement multiplier from 0 to 1: at 1 the scanner moves at full speed, and at 0 it stops
    /// moving and stops detecting. FreezeScanner ramps it down and back.
    /// </summary>
    [SerializeField] float frozenPercent;
    bool frozen;
    bool carrierQueued; // carrier queued but not active yet

    Coroutine freezeCoroutine;

    float slowAmount;

    bool carrierActive; // carrier mod is atcutally affecting nodes

    void Awake()
    {
        worldControl = FindObjectOfType<WorldControl>();
        mapControl = worldControl.GetComponent<MapControl>();

        // Relies on child order: the first child is the vertical line, the second the horizontal
        // line and the third the dot sprite.
        xLine = transform.GetChild(0).GetComponent<LineRenderer>();
        yLine = transform.GetChild(1).GetComponent<LineRenderer>();
        dot = transform.GetChild(2).GetComponent<SpriteRenderer>();

        audioSource = GetComponent<AudioSource>();
    }

    public void StartScanning(Bounds bounds, float defaultSpeed)
    {
        this.bounds = bounds;
        // Starts at a random local position inside the bounds, moving diagonally with each axis
        // component either -1 or 1.
        transform.localPosition = new Vector2(
            Random.Range(bounds.min.x, bounds.max.x),
            Random.Range(bounds.min.y, bounds.max.y)
        );
        direction = new Vector2(Random.value > 0.5f ? -1 : 1, (Random.value > 0.5f ? -1 : 1));

        currentSpeed = speed = defaultSpeed;
        SetColour(GlobalColour.scanner);
        frozen = false;
        carrierQueued = false;
        carrierActive = false;

        frozenPercent = 1;
        slowAmount = 0f;

        // Stops any freeze or carrier coroutine from a previous run, so it cannot change the
        // colour or flags after this reset.
        StopAllCoroutines();
    }

    /// <summary>
    /// States not listed leave currentSpeed as it was. With speed 6 and chillSpeedMod -4, SuperChill
    /// gives 2.
    /// </summary>
    public void SetSpeed(WorldControl.SecurityState state)
    {
        if (state == WorldControl.SecurityState.JustVibing)
        {
            currentSpeed = speed;
            return;
        }
        if (state == WorldControl.SecurityState.SuperChill)
        {
            currentSpeed = speed + chillSpeedMod;
            return;
        }
        if (state == WorldControl.SecurityState.AAAAAAAAAAAAAAA)
        {
            currentSpeed = speed + screamSpeedMod;
            return;
        }
    }

    void Update()
    {
        if (WorldControl.isPaused) return;

        // Example: with currentSpeed 6, slowAmount 0.4 and slowMinSpeed 1 the speed is 5.6;
        // halfway into a freeze ramp (frozenPercent 0.5) it moves at 2.8.
        float spd = Mathf.Max(currentSpeed - slowAmount, slowMinSpeed) * frozenPercent;
        transform.Translate(direction * spd * Time.deltaTime);

        // Loops until the point counts as inside, fixing one axis per pass so a corner overshoot
        // is corrected on both axes. The direction is turned back toward the centre and the
        // position clamped to the crossed edge: an x past max.x gives direction.x -1 and x =
        // max.x.
        while (!bounds.IsPointInside(transform.localPosition))
        {
            if (transform.localPosition.x > bounds.max.x || transform.localPosition.x < bounds.min.x)
            {
                direction.x = Mathf.Sign(bounds.center.x - transform.localPosition.x);
                transform.localPosition = new Vector2(direction.x == 1 ? bounds.min.x : bounds.max.x, transform.localPosition.y);
            }
            else if (transform.localPosition.y > bounds.max.y || transform.localPosition.y < bounds.min.y)
            {
                direction.y = Mathf.Sign(bounds.center.y - transform.localPosition.y);
                transform.localPosition = new Vector2(transform.localPosition.x, direction.y == 1 ? bounds.min.y : bounds.max.y);
            }
        }

        xLine.SetPositions(new Vector3[]{
            new Vector2(transform.localPosition.x, bounds.max.y),
            new Vector2(transform.localPosition.x, bounds.min.y)
        });

        yLine.SetPositions(new Vector3[]{
            new Vector2(bounds.max.x, transform.localPosition.y),
            new Vector2(bounds.min.x, transform.localPosition.y)
        });

        // Detection runs only while the game is active and the scanner is not fully frozen.
        if (worldControl.gameActive && frozenPercent > 0)
        {
            foreach (var wave in Physics2D.OverlapPointAll(transform.localPosition, waveMask))
            {
                var component = wave.GetComponent<Wave>();
                // The detection effects run only while the wave's detected flag is false. The
                // alert below runs for every overlapping wave on every frame, unless the state is
                // already AAAAAAAAAAAAAAA.
                if (!component.detected)
                {
                    CheckModShit();
                    CameraControl.Shake(0.2f, 2);
                    OnDetect.Invoke();
                    component.OnDetected();
                    audioSource.PlayOneShot(detect);
                }

                if (worldControl.securityState != WorldControl.SecurityState.AAAAAAAAAAAAAAA)
                {
                    worldControl.AlertSecurity();
                    OnTriggerAlarm.Invoke();
                }
            }
        }
    }

    /// <summary>
    /// Ramps frozenPercent from 1 to 0 over half a second while tinting toward freezeColour. It
    /// then holds at 0 for freezeDuration minus 0.5 seconds, with the tint driven by
    /// freezeColourCurve, and afterwards restores full speed. With freezeDuration 2, the curve is
    /// sampled from 0 to 0.75. The base tint is GlobalColour.good while a carrier is queued, and
    /// paused frames do not advance elapsed.
    /// </summary>
    IEnumerator FreezeScanner()
    {
        frozen = true;
        audioSource.PlayOneShot(freezeSFX);

        float elapsed = 0;
        while (elapsed < 0.5f)
        {
            frozenPercent = 1 - elapsed / 0.5f;

            SetColour(Color.Lerp(carrierQueued ? GlobalColour.good : GlobalColour.scanner, freezeColour, 1 - frozenPercent));

            while (WorldControl.isPaused) yield return null;
            yield return null;
            elapsed += Time.deltaTime;
        }
        frozenPercent = 0;

        elapsed = 0;

        while (elapsed < freezeDuration - 0.5f)
        {
            SetColour(Color.Lerp(carrierQueued ? GlobalColour.good : GlobalColour.scanner, freezeColour, freezeColourCurve.Evaluate(elapsed / freezeDuration)));

            while (WorldControl.isPaused) yield return null;
            yield return null;
            elapsed += Time.deltaTime;
        }
        SetColour(GlobalColour.scanner); // just cuz
        frozenPercent = 1;


        freezeCoroutine = null;
        // Cleared last, which releases any Carrier coroutine waiting on it.
        frozen = false;
    }

	/// <summary>
	/// Waits for any freeze to finish, then for carrierDuration seconds calls InfectEntireChain on
	/// the node under the scanner point on each unpaused frame. The scanner is tinted
	/// GlobalColour.good for that time.
	/// </summary>
	IEnumerator Carrier()
	{
		carrierQueued = true;
		yield return new WaitUntil(() => !frozen);
		carrierQueued = false;
		carrierActive = true;
		SetColour(GlobalColour.good);

		float elapsed = 0;
		while (elapsed < carrierDuration)
		{
			while (WorldControl.isPaused) yield return null;
			Physics2D.OverlapPoint(transform.localPosition, nodeMask)?.GetComponent<Node>().InfectEntireChain();

			yield return null;
			elapsed += Time.deltaTime;
		}
		carrierActive = false;
		SetColour(GlobalColour.scanner);
	}

    [ContextMenu("Test Mods")]
    void CheckModShit()
    {
        if (worldControl.modsPurchased.Has(ModType.FreezeWaves) && !frozen)
        {
            freezeCoroutine = StartCoroutine(FreezeScanner());
        }

        if (worldControl.modsPurchased.Has(ModType.ViralChains))
        {
            slowAmount += slowIncrement;
        }

        if (!worldControl.hasBeenDetected)
        {
            if (worldControl.modsPurchased.Has(ModType.Pathogen)) mapControl.OnPathogenModInvoked();
            if (worldControl.modsPurchased.Has(ModType.Carrier)) StartCoroutine(Carrier());
            if (worldControl.modsPurchased.Has(ModType.Vulnerability)) mapControl.OnGlimpseInvoked();
        }
    }

    public void UpdateGoodColour()
    {
        // Reapplies the good colour only while a carrier is affecting nodes.
        if (carrierActive) SetColour(GlobalColour.good);
    }

    public void UpdateDefaultColour()
    {
        // Skipped while frozen, so the freeze tint is not overwritten.
        if (!frozen) SetColour(GlobalColour.scanner);
    }

    void SetColour(Color colour)
    {
        // An inactive scanner keeps its current colours.
        if (!gameObject.activeSelf) return;

        dot.color = colour;
        // The dot gets the full colour; both lines get the same colour at lineAlpha opacity.
        colour.a = lineAlpha;
        xLine.colorGradient = yLine.colorGradient = colour.AsGradient();
    }

    void OnDrawGizmos()
    {
        Gizmos.color = Color.red;
        Gizmos.DrawWireSphere(transform.localPosition, 0.3f);
    }
}
