using System;
using System.Collections.Generic;
using UnityEngine;

namespace Raft
{
    /// <summary>
    /// the player's weapons and the one in hand
    /// </summary>
    [Serializable]
    public class WeaponContainer
    {
        [SerializeField] private List<Weapon> m_weapons = new List<Weapon>();

        private int m_current;

        /// <summary>
        /// select a weapon; null when there is none at the index
        /// </summary>
        public Weapon ChangeWeapon(int index)
        {
            if (index < 0 || index >= m_weapons.Count)
            {
                return null;
            }

            m_current = index;
            return m_weapons[index];
        }

        public Weapon GetCuttentWeapon()
        {
            return m_current < m_weapons.Count ? m_weapons[m_current] : null;
        }

        /// <summary>
        /// select the next weapon, after the last one the first
        /// </summary>
        public Weapon NextWeapon()
        {
            return m_weapons.Count == 0 ? null : ChangeWeapon((m_current + 1) % m_weapons.Count);
        }
    }
}
