/*
 * Loads dialogue from text assets and plays it through a DialogueSystemUI. A file is split into
 * nodes on ":: ", each named by its first line. Running a node shows its lines one at a time,
 * substitutes $variables and waits after each line, and stops at the first [[ ]] choice block,
 * whose picks start the named node. Space sets a skip flag that cancels every later wait until a
 * choice is made. On start it loads the first file, sets two variables and runs the First.Login
 * node.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class DialogueSystem : MonoBehaviour
{
    public List<TextAsset> textFiles = new List<TextAsset>();
    int fileIndex;

    public Dictionary<string, string> variables = new Dictionary<string, string>();
    Dictionary<string, string> nodes = new Dictionary<string, string>();

    public DialogueSystemUI dialogueUI;

    Coroutine nodeRunning;

    void Awake()
    {
        SetFile(0);
    }

    void Start()
    {
        variables.Add("user", "username");
        variables.Add("fren", "neon_sparrow");
        RunDialogue("First.Login");
    }

    bool dialogueWaiting;
    int choice;
    string[] nodeChoices;

    bool skip;

    void Update()
    {
        if (Input.GetKeyDown(KeyCode.Space))
        {
            skip = true;
        }
    }

    /// <summary>
    /// An unknown asset is appended and loaded; a known asset is reloaded only when it is not
    /// already the current file.
    /// </summary>
    public void SetFile(TextAsset textFile)
    {
        if (!textFiles.Contains(textFile))
        {
            textFiles.Add(textFile);
            SetFile(textFiles.Count - 1);
            return;
        }
        if (textFiles[fileIndex] != textFile)
        {
            SetFile(textFiles.IndexOf(textFile));
        }
    }

    /// <summary>
    /// Loads the first asset whose name matches; with no match the current file stays loaded.
    /// </summary>
    public void SetFile(string fileName)
    {
        for (int i = 0; i < textFiles.Count; i++)
        {
            if (textFiles[i].name == fileName)
            {
                SetFile(i);
                return;
            }
        }
    }

    public void SetFile(int index)
    {
        fileIndex = index;

        LoadNodes();
    }

    void LoadNodes()
    {
        nodes.Clear();

        // Any text before the first ":: " also becomes a node, named by its first line. Each node
        // needs a newline after its name, and a duplicate name throws from Dictionary.Add.
        var arr = textFiles[fileIndex].text.Split(new string[] { ":: " }, System.StringSplitOptions.RemoveEmptyEntries);
        foreach (var node in arr)
        {
            var split = node.Split(new char[] { '\n' }, 2);
            nodes.Add(split[0].Trim(), split[1].Trim());
        }
    }

    public void RunDialogue(string startNode)
    {
        RunDialogue(fileIndex, startNode);
    }

    public void RunDialogue(string fileName, string startNode)
    {
        SetFile(fileName);
        RunDialogue(startNode);
    }

    public void RunDialogue(TextAsset textFile, string startNode)
    {
        SetFile(textFile);
        RunDialogue(startNode);
    }

    public void RunDialogue(int fileIndex, string startNode)
    {
        // Looks startNode up in the nodes of the currently loaded file, so an unknown name throws
        // KeyNotFoundException. The handle is kept so ChooseChoice can stop this node.
        nodeRunning = StartCoroutine(RunNodeText(nodes[startNode]));
    }

    IEnumerator RunNodeText(string text)
    {
        yield return StartCoroutine(dialogueUI.DialogueStarted());

        // Splitting on both CR and LF with RemoveEmptyEntries drops blank lines.
        string[] lines = text.Split(new char[] { '\r', '\n' }, System.StringSplitOptions.RemoveEmptyEntries);

        for (int i = 0; i < lines.Length; i++)
        {
            string line = lines[i].Trim();

            #region choices
            // Consecutive lines starting with [[ form one choice block, each written as [[button
            // text|node name]]. Lines after the block are not shown.
            if (line.StartsWith("[["))
            {
                List<string> buttonTexts = new List<string>();
                List<string> nodeNames = new List<string>();
                for (int index = i; index < lines.Length; index++)
                {
                    if (!lines[index].StartsWith("[[")) break;
                    string[] split = lines[index].Split(new string[] { "[[", "|", "]]" }, System.StringSplitOptions.RemoveEmptyEntries).Trim();
                    buttonTexts.Add(split[0]);
                    nodeNames.Add(split[1]);
                }
                nodeChoices = nodeNames.ToArray();
                StartCoroutine(dialogueUI.RunChoices(buttonTexts.ToArray(), ChooseChoice));
                yield break;
            }
            #endregion

            // An optional "|n" suffix waits n tenths of a second after the line, so "hi|15" shows
            // "hi" and then waits 1.5 s. A line with no "|", or with a non-number after it, keeps
            // its text and waits 0.
            float waitTime = 0;
            try
            {
                waitTime = float.Parse(line.Split(new char[] { '|' }, 2)[1]) / 10f;
                line = line.Remove(line.LastIndexOf('|')).Trim();
            }
            catch { }

            // Splitting on "$" leaves the text before the first "$" in vars[0]. That entry is
            // dropped unless the line starts with "$", so each remaining entry begins right after
            // a "$".
            string[] vars = line.Split(new char[] { '$' });
            if (line.Length == 0 || line[0] != '$')
            {
                var varsOld = vars;
                vars = new string[vars.Length - 1];
                for (int index = 1; index < varsOld.Length; index++) vars[index - 1] = varsOld[index];
            }

            for (int j = 0; j < vars.Length; j++)
            {
                // Each entry is cut at its first non-letter to get the name, so "$user, hi" gives
                // "user". Names found in variables are replaced everywhere in the line; others are
                // left as typed.
                for (int k = 0; k < vars[j].Length; k++)
                {
                    if (k == vars[j].Length - 1 || !vars[j][k].IsLetter())
                    {
                        vars[j] = vars[j].Substring(0, vars[j][k].IsLetter() ? k + 1 : k);
                        if (!variables.ContainsKey(vars[j])) break;
                        line = line.Replace("$" + vars[j], variables[vars[j]]);
                        break;
                    }
                }
            }

            dialogueUI.RunLine(line);

            // Once skip is set, this wait and every later one in the node are skipped.
            if (!skip)
            for (float elapsed = 0; elapsed < waitTime; elapsed += Time.deltaTime)
            {
                if (skip) break;
                yield return null;
            }
        }

        // Reached only when the node has no choice block.
        StartCoroutine(dialogueUI.DialogueComplete());
    }

    void ChooseChoice(int choice)
    {
        // Passed to the UI as the choice callback. It clears skip, stops the current node's
        // coroutine and runs the chosen node from the current file; an out-of-range pick throws.
        if (choice >= 0 && choice < nodeChoices.Length)
        {
            skip = false;
            StopCoroutine(nodeRunning);
            RunDialogue(nodeChoices[choice]);
            nodeChoices = null;
        }
        else throw new System.Exception(string.Format("tf, {0} isnt a choice", choice));
    }
}
