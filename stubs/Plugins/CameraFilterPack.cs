// Stand-in for the Camera Filter Pack's weather filters: components on the camera that hold the
// fields WeatherScript sets and draw nothing.
using UnityEngine;

public class CameraFilterPack_Atmosphere_Rain : MonoBehaviour
{
	public float Fade, Intensity, DirectionX, Size, Speed, Distortion, StormFlashOnOff;
}

public class CameraFilterPack_Blizzard : MonoBehaviour
{
	public float _Speed;
}

public class CameraFilterPack_Blur_Bloom : MonoBehaviour
{
	public float Amount, Glow;
}
