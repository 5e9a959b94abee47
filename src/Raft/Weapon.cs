using System;

namespace Raft
{
    [Serializable]
    public class Weapon
    {
        /// <summary>
        /// clip names in the action screen's Animation
        /// </summary>
        public string PrepareAnimation;
        public string AttackAnimation;
        public float AttackDistance = 2f;
        public int Damage = 1;
    }
}
