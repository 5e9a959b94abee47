/*
 * Takes integer damage; the player and drops implement it.
 */
namespace Raft
{
    public interface IDamageable
    {
        void takeDamage(int damage);
    }
}
