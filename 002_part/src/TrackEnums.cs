/// <summary>
/// Shape of a track piece; the name tokens in TrackSection.PathToSection match these.
/// </summary>
public enum TrackCurves
{
	straight, curveR, sideL, sideR, trans, Yjunction, fork, Tjunction, turnL, turnR, cliff, curveL
}

/// <summary>
/// Lanes a piece starts or ends with. None (0) means the piece ends its branch.
/// </summary>
public enum PathTypes
{
	None = 0, oneLeft, oneCenter, oneRight, twoLeft, twoRight, three
}

/// <summary>
/// Art style of a stage. The int value indexes TrackManager.startPieces, and 9 is the default
/// (begin) piece.
/// </summary>
public enum TrackStyle
{
	Cave = 0, Field = 1, Forest = 2, Mountain = 3, CaveOpen = 4, CaveLWall = 5, CaveRWall = 6, FieldGrown = 7, ForestClear = 8, Default = 9
}

/// <summary>
/// Where the track is between stages; Run (0) is the normal state.
/// </summary>
public enum CurrentPathStatus
{
	Run = 0, MovingToTransition, Transition
}

public enum Difficulty
{
	Easy, Medium, Hard
}

public enum DecorationTypes
{
	Small, Medium, Large
}

/// <summary>
/// The kind of slot a hazard spawner offers; a hazard fits the slots of its own kind.
/// </summary>
public enum HazardTrack
{
	OneLane, TwoLanes, ThreeLanes
}

public enum HazardTypes
{
	Fall, Wall, Trip, Duck, Jump
}
