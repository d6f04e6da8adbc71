/*
 * Camera zoom states; NONE is zero, the default value for any unset field of this type.
 */
using UnityEngine;

public enum CAM_STATE
{
	NONE,
	ZOOM_IN,
	ZOOM_OUT
}
