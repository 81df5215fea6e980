/*
 * Plays a full-screen wipe on a filled Image. The cover fills in along a randomly chosen direction
 * over half of duration, onSwap runs while it fully covers the screen, then the cover empties over
 * the other half and onFinish runs. A static instance set in Awake lets any code call Transition,
 * and doneTransition reads false while a wipe runs.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.UI;
using System;

public class TransitionUI : MonoBehaviour
{
    private static TransitionUI control;
    public static bool doneTransition;

    public Image cover;
    public AnimationCurve moveCurve;
    public float duration;

    //used with the Random.Range method for a cool ordering of directions
    private Direction[] previousDirections;

    private enum Direction { Up, Down, Left, Right };

    void Awake() {
        control = this;
        // Both start as Down, which excludes Down from the first wipe. After that, each pick
        // excludes the last two directions, leaving two choices.
        previousDirections = new Direction[2] { Direction.Down, Direction.Down };
    }
    
    [ContextMenu("Test")]
    public void Test() {
        Transition(() => { print("swap!"); }, null);
    }

    public static void Transition(Action onSwap, Action onFinish = null) {
        control.StartCoroutine(control.DoTransition(onSwap, onFinish));
    }

    IEnumerator DoTransition(Action onSwap, Action onFinish = null) {
        doneTransition = false;

        Direction nextDirection;

        do {
            nextDirection = (Direction)UnityEngine.Random.Range(0, 4);
        } while(nextDirection == previousDirections[0] || nextDirection == previousDirections[1]);

        previousDirections[1] = previousDirections[0];
        previousDirections[0] = nextDirection;

        int startFillOrigin, endFillOrigin;

        // Unity fill origins are 0 bottom and 1 top for vertical fills, 0 left and 1 right for
        // horizontal ones. Up fills from the bottom, then flips the origin to the top so emptying
        // also uncovers upward, keeping one sweep direction; the other cases mirror this.
        if(nextDirection == Direction.Up) {
            cover.fillMethod = Image.FillMethod.Vertical;
            startFillOrigin = 0;
            endFillOrigin = 1;
        }

        else if(nextDirection == Direction.Down) {
            cover.fillMethod = Image.FillMethod.Vertical;
            startFillOrigin = 1;
            endFillOrigin = 0;
        }

        else if(nextDirection == Direction.Left) {
            cover.fillMethod = Image.FillMethod.Horizontal;
            startFillOrigin = 1;
            endFillOrigin = 0;
        }

        else {
            cover.fillMethod = Image.FillMethod.Horizontal;
            startFillOrigin = 0;
            endFillOrigin = 1;
        }

        cover.fillOrigin = startFillOrigin;

        float elapsed = 0f;
        //will wait for half of the full duration because there are 2 transitions that need to happen
        while(elapsed < control.duration / 2f) {
            // Example: a duration of 1 gives 0.5 s per half, with evalTime running from 0 to just
            // under 1.
            float evalTime = elapsed / (duration / 2f);
            cover.fillAmount = moveCurve.Evaluate(evalTime);
            yield return null;

            elapsed += Time.deltaTime;
        }

        //"snap" the variables so there are no inconsistencies
        cover.fillAmount = 1f;
        cover.fillOrigin = endFillOrigin;
        // Must be non-null; it runs while the screen is fully covered.
        onSwap();

        elapsed = 0f;
        //will wait for half of the full duration because there are 2 transitions that need to happen
        while(elapsed < control.duration / 2f) {
            float evalTime = elapsed / (duration / 2f);
            cover.fillAmount = 1f - moveCurve.Evaluate(evalTime);
            yield return null;

            elapsed += Time.deltaTime;
        }

        cover.fillAmount = 0f; //just incase
        
        doneTransition = true;

        onFinish?.Invoke();
    }
}
