/*
 * Chat-log front end for DialogueSystem. Each dialogue line is appended to a Text with a
 * local-time timestamp, plus a coloured speaker name when the line has a "name: " prefix, and the
 * log's RectTransform is then resized to fit. Choices are shown by enabling one option button per
 * choice and hiding the rest. A button's click must call ChooseChoice with its index, which passes
 * it to the callback stored by RunChoices. A prompt text shows the skip or continue hint outside
 * of choices.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class CharacterDialogueUI : DialogueSystemUI
{
    public Color timestampColour = Color.gray;
    public Color userNameColour = Color.white;
    public Color friendNameColour = Color.white;

    [Space] public Text chatlog;
    public Button[] optionButtons;
    public Text prompt;

    DialogueSystem dialogueSystem;
    Action<int> chosenChoice;

    RectTransform chatRect;

    void Awake()
    {
        dialogueSystem = FindObjectOfType<DialogueSystem>();
        chatRect = chatlog.GetComponent<RectTransform>();

        chatlog.text = "";
    }

    public override IEnumerator DialogueStarted()
    {
        prompt.gameObject.SetActive(true);
        prompt.text = "> SPACE TO SKIP <";
        HideOptionButtons();
        yield break;
    }

    public override void RunLine(string line)
    {
        // A line without ": " is narration with no speaker. Otherwise only the first ": " splits,
        // so "fren: see: this" gives speaker "fren" and message "see: this".
        if (line.IndexOf(": ") == -1)
        {
            AddToChat(line, null);
            return;
        }
        string[] split = line.Split(new string[] { ": " }, 2, StringSplitOptions.RemoveEmptyEntries);
        AddToChat(split[1].Trim(), split[0].Trim());
    }

    public override IEnumerator RunChoices(string[] choices, Action<int> chosenChoice)
    {
        prompt.gameObject.SetActive(false);

        this.chosenChoice = chosenChoice;

        // Choices beyond the button count are not shown, and buttons beyond the choice count are
        // hidden. Each button's label is the Text on its first child.
        for (int i = 0; i < optionButtons.Length; i++)
        {
            if (i < choices.Length)
            {
                optionButtons[i].gameObject.SetActive(true);
                optionButtons[i].transform.GetChild(0).GetComponent<Text>().text = choices[i];
            }
            else
            {
                optionButtons[i].gameObject.SetActive(false);
            }
        }
        yield break;
    }

    public override IEnumerator NodeComplete()
    {
        yield break;
    }

    public override IEnumerator DialogueComplete()
    {
        prompt.gameObject.SetActive(true);
        prompt.text = "> SPACE TO CONTINUE <";
        print("done!!");
        yield break;
    }

    public void AddToChat(string msg, string name)
    {
        // Uses a twelve-hour clock with no AM/PM marker.
        string time = DateTime.Now.ToString("hh:mm:ss");
        if (name == null)
        {
            chatlog.text += (time + "  " + msg + "\n").Colour(timestampColour);
        }
        else
        {
            // The name counts as the user's when it matches the "user" variable in DialogueSystem,
            // which must exist before the first named line.
            Color colour = name == dialogueSystem.variables["user"] ? userNameColour : friendNameColour;
            chatlog.text += time.Colour(timestampColour) + "  " + name.Colour(colour) + ": ".Colour(timestampColour) + " " + msg + "\n";
        }

        // Sets the log's height to its text's preferred height.
        chatRect.sizeDelta = new Vector2(chatRect.sizeDelta.x, chatlog.preferredHeight);
    }

    public void ChooseChoice(int choice)
    {
        // Requires an earlier RunChoices call to have set the callback.
        chosenChoice(choice);
        HideOptionButtons();
        prompt.gameObject.SetActive(true);
    }

    void HideOptionButtons()
    {
        foreach (var button in optionButtons)
        {
            button.gameObject.SetActive(false);
        }
    }
}
