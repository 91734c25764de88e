/*
 * A cell that reports its row index and resets itself before reuse.
 */
namespace DrumsScripts.Common.TableView
{
    public interface ITableViewCell
    {
        int GetCellIndex();

        void prepareForReuse();
    }
}
