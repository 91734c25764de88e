/*
 * A table whose rows come from a settable TableViewDelegate; it can reload visible cells, start,
 * and jump to a row.
 */
namespace DrumsScripts.Common.TableView
{
    public interface ITableView
    {
        TableViewDelegate TableViewDelegate { get; set; }
        void ReloadVisiblesCell();
        void StartTableView();
        void JumpToRow(int rowIndex);
    }
}
