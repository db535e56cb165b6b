/*
 * Flip and rotation flags that occupy bits 24 to 26 and can be combined through FlagsAttribute.
 */
using System;
using UnityEngine;

[System.FlagsAttribute]
public enum tk2dTileFlags
{
	None         = 0,
	FlipX        = 0x1000000,
	FlipY        = 0x2000000,
	Rot90        = 0x4000000,
}
