/*
 * Shows the hub between floors: it opens the shop, shows an optional security warning, tower
 * progress and the conditions for the next hack, and keeps the callback to run when the player
 * continues.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;

public class HubUI : MonoBehaviour
{
    public ShopUI shopUI;

    public Button continueButton;

    public Text warningText;
    [Space]
    public Text towerText;
    public Image towerFill;

    public Text info;

    Canvas canvas;
    WorldControl worldControl;
    void Awake()
    {
        canvas = GetComponent<Canvas>();
        worldControl = FindObjectOfType<WorldControl>();
    }

    UnityAction callback;
    public void OpenHub(string warning, HackConditions hackConditions, UnityAction callback)
    {
        WorldControl.currentView = GameView.Hub;

        continueButton.interactable = true;
        canvas.enabled = true;
        this.callback = callback;

        shopUI.OpenShop();

        // The warning panel is shown only for a non-null warning; its text is set either way.
        warningText.transform.parent.gameObject.SetActive(warning != null);
        warningText.text = $"!! WARNING: FLOOR SECURITY UPGRADED !!\n{warning}";

        // Past the last floor the tower reads HACKED; on floor numLevels it adds FINAL FLOOR.
        towerText.text = worldControl.currentLevel > worldControl.numLevels ? "HACKED" : $"FLOOR {worldControl.currentLevel}{(worldControl.currentLevel == worldControl.numLevels ? " FINAL FLOOR" : "")}";
        // Fill counts completed floors: floor 3 of 10 gives 2 / 10 = 0.2.
        towerFill.fillAmount = (float)(worldControl.currentLevel - 1) / worldControl.numLevels;

        info.text  = "Time: " +                      $"{hackConditions.startTime}s".Colour(GlobalColour.neutral);
        info.text += "\nMoves Available: " +          $"{hackConditions.numActions}".Colour(GlobalColour.neutral);
        info.text += "\nScanners: " +                 $"{hackConditions.numScanners}".Colour(GlobalColour.neutral);
        info.text += "\nScanner Speed: " +            $"{hackConditions.scannerSpeed}".Colour(GlobalColour.neutral);
        info.text += "\nPenalty For Remaining Nodes: $" + $"{hackConditions.nodeRemainPenalty}".Colour(GlobalColour.neutral);
    }

    public void Continue()
    {
        // Disabled at once so a second press cannot start another transition; the hub is hidden
        // and the callback run inside the transition's first action.
        continueButton.interactable = false;
        TransitionUI.Transition(
            () => { 
                canvas.enabled = false;
                callback();
            },
            null);
    }
}
