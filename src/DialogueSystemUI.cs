/*
 * Base for dialogue front ends. DialogueSystem calls RunLine for each shown line, and RunChoices
 * with the button labels and a callback that takes the picked index; the other hooks finish at
 * once unless overridden.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public abstract class DialogueSystemUI : MonoBehaviour
{
    public abstract void RunLine(string line);
    public virtual IEnumerator DialogueStarted() {yield break;}
    public abstract IEnumerator RunChoices(string[] choices, Action<int> chosenChoice);

    public virtual IEnumerator NodeComplete() {yield break;}
    public virtual IEnumerator DialogueComplete() {yield break;}
}
