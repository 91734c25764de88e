/*
 * Minimal delegate that, on Start, assigns itself to the table before starting it, because
 * creation queries it. It reports a fixed 50 rows and leaves cell filling and top-row
 * notifications empty.
 */
using UnityEngine;

namespace DrumsScripts.Common.TableView.Test
{
    public class TestTableViewDelegate : MonoBehaviour, TableViewDelegate
    {
        public TableView TableView;

        private void Start()
        {
            TableView.TableViewDelegate = this;
            TableView.StartTableView();
        }

        public int NumberOfRows()
        {
            return 50;
        }

        public void ConfigureTableViewCellAtIndex(GameObject cellGameObject, ITableViewCell cell, int index)
        {
        }

        public void TopCellIndexChange(int topCellIndex)
        {
        }
    }
}
