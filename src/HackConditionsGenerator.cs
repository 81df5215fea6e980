/*
 * Raises difficulty over a run of hack levels, where each difficulty setting (start time, scanner
 * count, scanner speed, action count, penalty for leftover nodes) is a Condition that climbs
 * through a list of intensities. Setup resets every condition to its first intensity and builds
 * currentConditions from them. Each NextLevel call then either spends one point of chill time and
 * returns null, or picks one condition not yet at its last intensity, weighted by its probability
 * curve at the current game progress, levels it up, copies the new value into currentConditions
 * and returns that intensity's warning text.
 */
using System.Collections.Generic;
using System;
using System.Linq;
using UnityEngine;

public class HackConditionsGenerator : MonoBehaviour
{
    [Header("//GAME SETTINGS")]
    public AnimationCurve levelChillTimeCutCurve;
    public AnimationCurve moneyChillTimeCutCurve;
    public RangeFloat moneyChillCutRange;
    public int numTotalLevels;
    public int currentLevel;
    public int startChillTime;
    [SerializeField]
    int chillTime;

    [Header("//CONDITION SHIT")]
    public Condition startTimeConditions;
    public Condition numScannerConditions;
    public Condition scannerSpeedConditions;
    public Condition numActionsConditions;
    public Condition nodeRemainPenaltyConditions;

    [Serializable]
    public class Condition
    {
        public ConditionType type;
        public Intensity[] intensities;
        public AnimationCurve probabilityOverGame;

        [HideInInspector]
        public int currentIntensity;

        public float Value { get { return intensities[currentIntensity].value; } }
        public int ChillTime { get { return intensities[currentIntensity].chillTime; } }
        public string WarningDialogue { get { return intensities[currentIntensity].warningDialogue; } }

        public void Reset()
        {
            currentIntensity = 0;
        }
        
        public bool IsAtMax()
        {
            return currentIntensity == intensities.Length - 1;
        }

        public float LevelUp()
        {
            return intensities[++currentIntensity].value;
        }

        [Serializable]
        public struct Intensity
        {
            public float value;
            public int chillTime;
            public string warningDialogue;
        }
    }

    public enum ConditionType
    {
        StartTime,
        NumScanners,
        ScannerSpeed,
        NumActions,
        NodeRemainPenalty
    }

    [HideInInspector]
    public VirtualCoinPurse coinPurse;
    WorldControl worldControl;

    System.Random random;

    public HackConditions currentConditions;
    List<Condition> conditions;
    void Awake()
    {
        worldControl = GetComponent<WorldControl>();
        coinPurse = GetComponent<VirtualCoinPurse>();
    }

    [ContextMenu("test setup")]
    public void Setup(int numTotalLevels)
    {
        this.numTotalLevels = numTotalLevels;
        currentLevel = 1;
        chillTime = startChillTime;

        random = new System.Random((int)DateTime.Today.Ticks);
        // The list order must match the ConditionType enum order, because NextLevel casts a list
        // index straight to ConditionType to decide which field of currentConditions to update.
        conditions = new List<Condition>
        {
            startTimeConditions,
            numScannerConditions,
            scannerSpeedConditions,
            numActionsConditions,
            nodeRemainPenaltyConditions
        };

        foreach (Condition condition in conditions)
        {
            condition.Reset();
        }

        currentLevel = 1;
        currentConditions = new HackConditions
        {
            startTime = startTimeConditions.Value,
            numScanners = (int)numScannerConditions.Value,
            scannerSpeed = scannerSpeedConditions.Value,
            numActions = (int)numActionsConditions.Value,
            nodeRemainPenalty = (int)nodeRemainPenaltyConditions.Value
        };
    }

    [ContextMenu("Test Leveling")]
    public void TestLeveling()
    {
        
        // Awake is called by hand so the WorldControl and VirtualCoinPurse references are fetched
        // before Setup and NextLevel use them.
        Awake();
        Setup(numTotalLevels);
        
        print(currentConditions);

        for (int i = 1; i <= numTotalLevels; i++)
        {
            string warning = NextLevel();
            if(warning == null)
            {
                print("no warning");
            } else
            {
                print($"{warning} ({i})");
            }
        }
    }

    public string NextLevel()
    {
        // Lazily runs Setup with the component's numTotalLevels if it has not run yet.
        if(random == null)
        {
            Setup(numTotalLevels);
        }

        currentLevel++;

        // While chill time remains, levels pass with no escalation: with chillTime 2, the next two
        // calls return null and the third picks a condition.
        if(chillTime > 0)
        {
            chillTime--;
            return null;
        }

        random.NextDouble(); 

        List<Condition> potentialConditions = new List<Condition>();
        foreach (Condition condition in conditions)
        {
            // With the ThrillSeeker mod bought, start time is never raised.
            if(worldControl.modsPurchased.Has(ModType.ThrillSeeker) && condition.type == ConditionType.StartTime)
            {
                continue;
            }

            if(condition.IsAtMax() == false)
            {
                potentialConditions.Add(condition);
            }
        }

        float[] probabilities = new float[potentialConditions.Count];
        // Progress is measured after the increment: at currentLevel 5 with 11 total levels it is 5
        // / 10 = 0.5.
        float gameProgress = (float)currentLevel / (numTotalLevels - 1);
        for (int i = 0; i < probabilities.Length; i++)
        {
            probabilities[i] = potentialConditions[i].probabilityOverGame.Evaluate(gameProgress);
        }

        try
        {
            // Randomizer picks an index into probabilities, which lines up with
            // potentialConditions; IndexOf then maps that pick back to its position in the full
            // conditions list.
            int conditionIndex = conditions.IndexOf(potentialConditions[Randomizer.GetRandomIndex(probabilities)]);
            
            switch ((ConditionType)conditionIndex)
            {
                case ConditionType.StartTime:
                    currentConditions.startTime = conditions[conditionIndex].LevelUp();
                    break;
                case ConditionType.NumScanners:
                    currentConditions.numScanners = (int)conditions[conditionIndex].LevelUp();
                    break;
                case ConditionType.ScannerSpeed:
                    currentConditions.scannerSpeed = conditions[conditionIndex].LevelUp();
                    break;
                case ConditionType.NumActions:
                    currentConditions.numActions = (int)conditions[conditionIndex].LevelUp();
                    break;
                case ConditionType.NodeRemainPenalty:
                    currentConditions.nodeRemainPenalty = (int)conditions[conditionIndex].LevelUp();
                    break;
                default:
                    print("i fucked up".Colour(Color.red));
                    break;
            }

            // Both curve results are summed and rounded up: 0.3 + 0.4 gives a cut of 1, so an
            // intensity with chill time 3 leaves chillTime at 2, and the Max keeps it from going
            // negative.
            int chillTimeCut = Mathf.CeilToInt(
                levelChillTimeCutCurve.Evaluate(gameProgress) + 
                moneyChillTimeCutCurve.Evaluate(moneyChillCutRange.GetPercent(coinPurse.totalMoney))
               );

            chillTime = Mathf.Max(0, conditions[conditionIndex].ChillTime - chillTimeCut); 
            return conditions[conditionIndex].WarningDialogue;
        } 
        catch (Exception e)
        {
            // Reached when picking or levelling up a condition throws; chill time is set to 100,
            // so the next 100 calls return null before another pick is tried.
            Debug.Log($"i ran outta things to make it harder so imma say the word {e}");
            chillTime = 100;
            return null;
        }
    }
}

[Serializable]
public struct HackConditions
{
    public float startTime;
    public int numScanners;
    public float scannerSpeed;
    public int numActions;
    public int nodeRemainPenalty;

    public override string ToString()
    {
        return $"start time: {startTime} | scanners: {numScanners} | scanner speed: {scannerSpeed} | actions: {numActions} | node penalty: {nodeRemainPenalty}";
    }
}
