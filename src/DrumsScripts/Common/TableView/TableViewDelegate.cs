/*
 * Supplies the row count, configures a cell's GameObject for a row index, and is told when the top
 * row changes.
 */
using UnityEngine;

namespace DrumsScripts.Common.TableView
{
    public interface TableViewDelegate
    {
        int NumberOfRows();

        void ConfigureTableViewCellAtIndex(GameObject cellGameObject, ITableViewCell cell, int index);

        void TopCellIndexChange(int topCellIndex);
    }
}
