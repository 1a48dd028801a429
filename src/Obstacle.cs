using UnityEngine;

/// <summary>
/// This enumeration contains available obstacle effects
/// </summary>
public enum ObjectType
{
		Hole=0,
		NormalBlade=1,
		SpecialBlade=2,
		SmallStar=3,
		BigStar=4,
		Helmet=5,
		SpeedUp=6,
		SpeedDown=7
	
}

/// <summary>
/// This enum describes how spawn managers should spawn objects
/// </summary>
public enum Spawntype
{
	Sequential=0,
	Pathed=1,
	Distributed=2,
	Fixed=3
}
