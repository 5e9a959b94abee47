using System.Collections.Generic;
using UnityEngine;

namespace Raft
{
    /// <summary>
    /// generates the area's drops again: its generators spawn on enable
    /// </summary>
    public class Waves : MonoBehaviour
    {
        [SerializeField] private List<DropGenerator> m_generators = new List<DropGenerator>();

        public void Generate()
        {
            foreach (var generator in m_generators)
            {
                generator.gameObject.SetActive(false);
                generator.gameObject.SetActive(true);
            }
        }
    }
}
