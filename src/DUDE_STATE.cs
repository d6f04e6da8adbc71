/*
 * Character states; NONE is -1, so IDLE is 0, the enum's default value.
 */
using UnityEngine;

public enum DUDE_STATE
{
	NONE = -1,
	IDLE,
	WALK,
	JUMP,
	DUCK,
	KNOCK
}
