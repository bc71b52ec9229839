/// <summary>
/// How the last mission ended; WinScreen picks its header from it.
/// </summary>
public enum State { Playing, BountyCaught, BountyShot, Lost, GotShot, GotBeatenUp, GiveUp }

public enum Mode { }

public enum BuildVer { Steam }
