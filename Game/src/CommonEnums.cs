/// <summary>
/// For playerPieces states
/// </summary>
[System.Serializable]
public enum playerStateEnum
{
	Home,
	Idle,
	Move,
	Jump,
	Hit,
	GetHit,
	Safe,
	Bored
}

/// <summary>
/// For player states
/// </summary>
[System.Serializable]
public enum playerStatusEnum
{
	Active,
	Inactive
}

/// <summary>
/// For Field states
/// </summary>
[System.Serializable]
public enum fieldStateEnum
{
Free,
Occupied

}

/// <summary>
/// For Field colors
/// </summary>
[System.Serializable]
public enum fieldColorEnum
{
	Neutral,
	Red,
	Green,
	Blue,
	Yellow
}

/// <summary>
/// For Field Types
/// </summary>
[System.Serializable]
public enum fieldTypeEnum
{
Normal, 
Start,
Safe,
Home,
Goal
}

/// <summary>
/// For MultiMediaModel
/// </summary>

[System.Serializable]
public enum iconLocation
{
	BottomRight,
	BottomLeft,
	TopRight,
	TopLeft
}
