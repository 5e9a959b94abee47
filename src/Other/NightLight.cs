/*
 * Component whose Start method is empty, so it adds no runtime behaviour.
 */
using UnityEngine;

namespace Other
{
    public class NightLight : MonoBehaviour
    {
        private void Start()
        {
        }
    }
}
