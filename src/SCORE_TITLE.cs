/*
 * Score titles with explicit ascending values from 50 to 1500; a zero value names no member.
 */
using UnityEngine;

public enum SCORE_TITLE
{
	Excellent   = 50,
	Dominating  = 100,
	Krazy       = 150,
	Badass      = 200,
	Amazing     = 300,
	Superb      = 400,
	Super_Superb    = 500,
	Fataility   = 750,
	Flawless    = 1000,
	Fxxx_Yeah   = 1500
}
