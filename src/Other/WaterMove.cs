/*
 * On start, pushes the inspector water speed, 0.3 by default, into the material's _WaterSpeed
 * property once; later changes to the field are not reapplied.
 */
using Other.ScriptableObject;
using Other.Structures;
using UnityEngine;
using Time = UnityEngine.Time;

namespace Other
{
   
    public class WaterMove : MonoBehaviour
    {
        [SerializeField]
        private Material m_water;
        [SerializeField]
        private AudioSource m_waterAudioSource;
        [SerializeField]
        private float m_waterSpeed = 0.3f;

        private void Start()
        {
            m_water.SetFloat("_WaterSpeed", m_waterSpeed);
        }
    }
}
