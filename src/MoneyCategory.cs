/// <summary>
/// Money reasons, mostly awards; Node passes InvisibleNodeInfection to VirtualCoinPurse.AddMoney.
/// </summary>
public enum MoneyCategory { ActionsRemaining, SecondsRemaining, InvisibleNodeInfection, ThrillSeekers, StealthHack, LastSecond, CloseCall, NodesLeftIntactPenalty}
