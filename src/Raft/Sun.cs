/*
 * Drives a day-night cycle from one state between 0 and 1 taken from the inspector slider. Each
 * frame the state is sampled on curves and gradients to set both lights' intensity, the main
 * light's colour, the fog, the ambient sky colour and the skybox atmosphere thickness. The light's
 * X rotation is eased toward 360 degrees times the state. Start calls HardSetTime once, which
 * applies the same values but snaps the rotation instead of easing it.
 */
using Other.Enums;
using Other.ScriptableObject;
using Other.Structures;
using System;
using UnityEngine;
using UnityEngine.SceneManagement;

namespace Raft
{
    [RequireComponent(typeof(Light))]
    public class Sun : MonoBehaviour
    {
        [Header("------Light Color------")]
        [SerializeField]
        private Light _light;
        [SerializeField]
        private Light _light2;
        [SerializeField]
        private AnimationCurve _sunLight;
        [SerializeField]
        private AnimationCurve _atmosphereThickness;
        [SerializeField]
        private Gradient _gradientSun;
        [SerializeField]
        private Gradient _gradientFog;
        [SerializeField]
        private Gradient _gradientAmbient;
        [SerializeField]
        private int _sunriseHour;
        [SerializeField]
        private int _sunriseMinutes;

        /// <summary>
        /// Time of day set in the inspector; 0.25 maps to a 90-degree light angle and 0.5 to 180.
        /// </summary>
        [Header("------ Set  Time ------")]
        [SerializeField]
        [Range(0f, 1f)]
        private float _sunState;

        private float _targetAngle;
        private Vector3 _eulerAngles;
        private float _state;
        private float _oldState;
        private float _sunrise;
        private GameTime _gameTime;

        private DayState _day
        {
            get { return DayState.None; }
            set { }
        }

        private void Awake()
        {
            // Overwrites any inspector-assigned light with this object's own Light, which
            // RequireComponent guarantees; _light2 keeps its inspector reference.
            _light = GetComponent<Light>();
        }

        private void Start()
        {
            HardSetTime();
        }

        private void Update()
        {
            CalculateState();
            _light.intensity = _sunLight.Evaluate(_state);
            _light2.intensity = _sunLight.Evaluate(_state);
            _light.color = _gradientSun.Evaluate(_state);
            RenderSettings.fogColor = _gradientFog.Evaluate(_state);
            RenderSettings.ambientSkyColor = _gradientAmbient.Evaluate(_state);
            RenderSettings.skybox.SetFloat("_AtmosphereThickness", _atmosphereThickness.Evaluate(_state));
            _targetAngle = 360f * _state;
            // Each frame's step is limited to Time.deltaTime degrees, about one degree per second,
            // along the shorter way round; moving from 0 to the target 90 (state 0.25) takes about
            // 90 seconds.
            _eulerAngles.x = Mathf.MoveTowardsAngle(_eulerAngles.x, _targetAngle, Time.deltaTime);
            transform.eulerAngles = _eulerAngles;
            if (_state > 0.6)
            {
                if (_day != DayState.Night)
                {
                    _day = DayState.Night;
                }
            }
            else if (_day != DayState.Day)
            {
                _day = DayState.Day;
            }
        }

        private void HardSetTime()
        {
            CalculateState();
            _light.intensity = _sunLight.Evaluate(_state);
            _light2.intensity = _sunLight.Evaluate(_state);
            _light.color = _gradientSun.Evaluate(_state);
            RenderSettings.fogColor = _gradientFog.Evaluate(_state);
            RenderSettings.ambientSkyColor = _gradientAmbient.Evaluate(_state);
            RenderSettings.skybox.SetFloat("_AtmosphereThickness", _atmosphereThickness.Evaluate(_state));
            _eulerAngles.x = 360f * _state;
            transform.eulerAngles = _eulerAngles;
            if (_state > 0.55)
            {
                _day = DayState.Night;
            }
            else
            {
                _day = DayState.Day;
            }
        }

        private void CalculateState()
        {
            // The state is read straight from the inspector slider, so changing the slider in Play
            // mode moves the sun.
            _state = _sunState;
        }
    }
}
