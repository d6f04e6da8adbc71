/*
 * Adds camera filter components to the main camera to show weather chosen from a saved background
 * id, and animates them during play. applyWeather4Main picks weather for the menu and saves
 * WeatherID 1 when an effect was added. applyWeather4Game reads that flag to rebuild the same kind
 * of effect and start it moving. The fatal-drive and game-over methods stop running coroutines and
 * retarget the rain direction or blizzard speed, which the proc coroutines approach in 0.025
 * steps.
 */
using System.Collections;
using UnityEngine;

public class WeatherScript : MonoBehaviour
{
    /// <summary>
    /// Assigned in Awake, so the last instance to awake is the one returned.
    /// </summary>
    static WeatherScript _instance;

    Camera _myCam;

    CameraFilterPack_Atmosphere_Rain _rainFilter;
    CameraFilterPack_Blizzard _blizzFilter;

    void Awake()
    {
        _instance = this;
    }
    void Start()
    {
        _myCam = Camera.main;
    }

    public static WeatherScript xInstance
    {
        get { return _instance; }
    }

    public void applyWeather4Main()
    {
        SuperManagerAudio.instance.stopWeatherSFX();
        // Cleared first, so a background that gets no effect this time leaves 0 for the game
        // scene.
        PlayerPrefs.SetInt("WeatherID", 0);

        switch (PlayerPrefs.GetInt("BackgroundID", 0))
        {
            // Background ids other than 2 and 4 get rain one time in three, since the int
            // Random.Range excludes 3 and yields 0..2.
            default:
                if (Random.Range(0, 3) == 0)
                {
                    setDefaultRainValue();
                    PlayerPrefs.SetInt("WeatherID", 1);
                    SuperManagerAudio.instance.playRainSFX();
                }
                break;
            case 2:
                setDefaultBloomValue();
                PlayerPrefs.SetInt("WeatherID", 1);
                break;
            case 4:
                if (Random.Range(0, 3) == 0)
                {
                    setDefaultBlizzardValue();
                    PlayerPrefs.SetInt("WeatherID", 1);
                    SuperManagerAudio.instance.playBlizzSFX();
                }
                break;
        }
    }

    public void applyWeather4Game()
    {
        int backgroundID = PlayerPrefs.GetInt("BackgroundID", 0);

        // WeatherID 1 only says that some effect was applied. The kind is derived again from the
        // background, so both scenes must see the same BackgroundID.
        if (PlayerPrefs.GetInt("WeatherID", 0) == 1)
        {
            switch (backgroundID)
            {
                default:
                    setDefaultRainValue();
                    StartCoroutine(procAdjustRain(-0.3f));
                    break;
                case 2:
                    setDefaultBloomValue();
                    break;
                case 4:
                    setDefaultBlizzardValue();
                    StartCoroutine(procAdjustBlizz(1.0f));
                    break;
            }
        }
    }

    /// <summary>
    /// Rain tilts to -0.85 and blizzard speeds up to 1.5 during a fatal drive, returning to -0.3
    /// and 1.0 afterwards. Rain wins if both fields are set.
    /// </summary>
    public void adjustWeather4FatalDrive(bool isFatalDriving)
    {
        StopAllCoroutines();
        if (isFatalDriving)
        {
            if (_rainFilter != null)
                StartCoroutine(procAdjustRain(-0.85f));
            else if (_blizzFilter != null)
                StartCoroutine(procAdjustBlizz(1.5f));
        }
        else
        {
            if (_rainFilter != null)
                StartCoroutine(procAdjustRain(-0.3f));
            else if (_blizzFilter != null)
                StartCoroutine(procAdjustBlizz(1.0f));
        }
    }

    public void adjustWeather4GameOver()
    {
        StopAllCoroutines();
        if (_rainFilter != null)
            StartCoroutine(procAdjustRain(0));
        else if (_blizzFilter != null)
            StartCoroutine(procAdjustBlizz(0.5f));
    }

    /// <summary>
    /// Moves DirectionX 0.025 toward the target every 0.02 s, each step starting a new coroutine,
    /// until it lands within 0.05 of the target and snaps to it. From 0 to -0.3, about ten or
    /// eleven steps bring it inside the band.
    /// </summary>
    IEnumerator procAdjustRain(float direction)
    {
        if (direction - 0.05f < _rainFilter.DirectionX
            && _rainFilter.DirectionX < direction + 0.05f)
        {
            _rainFilter.DirectionX = direction;
            yield return null;
            yield break;
        }

        yield return new WaitForSeconds(0.02f);

        int mod;
        if (_rainFilter.DirectionX - direction < 0)
            mod = 1;
        else
            mod = -1;

        _rainFilter.DirectionX += 0.025f * mod;

        StartCoroutine(procAdjustRain(direction));
    }

    IEnumerator procAdjustBlizz(float speed)
    {
        if (speed - 0.05f < _blizzFilter._Speed
            && _blizzFilter._Speed < speed + 0.05f)
        {
            _blizzFilter._Speed = speed;
            yield return null;
            yield break;
        }

        yield return new WaitForSeconds(0.02f);

        int mod;
        if (_blizzFilter._Speed - speed < 0)
            mod = 1;
        else
            mod = -1;

        _blizzFilter._Speed += 0.025f * mod;

        StartCoroutine(procAdjustBlizz(speed));
    }

    void setDefaultRainValue()
    {
        _rainFilter = _myCam.gameObject.AddComponent<CameraFilterPack_Atmosphere_Rain>();
        _rainFilter.Fade = 0.85f;
        _rainFilter.Intensity = 0.2f;
        _rainFilter.DirectionX = 0f;
        _rainFilter.Size = 2f;
        _rainFilter.Speed = 0.75f;
        _rainFilter.Distortion = 0.025f;
        _rainFilter.StormFlashOnOff = 0.4f;
    }

    void setDefaultBloomValue()
    {
        CameraFilterPack_Blur_Bloom _bloomFilter = _myCam.gameObject.AddComponent<CameraFilterPack_Blur_Bloom>();
        _bloomFilter.Amount = 4.5f;
        _bloomFilter.Glow = 0.45f;
    }

    void setDefaultBlizzardValue()
    {
        _blizzFilter = _myCam.gameObject.AddComponent<CameraFilterPack_Blizzard>();
        _blizzFilter._Speed = 0.5f;
    }
}
