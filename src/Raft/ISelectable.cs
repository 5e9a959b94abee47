/*
 * Can be selected; a Drop is destroyed when selected.
 */
namespace Raft
{
    public interface ISelectable
    {
        void Select();
    }
}
