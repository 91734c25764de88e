/*
 * Holds the row index the table view assigns to a pooled cell, and offers an empty hook that the
 * table calls before it refills a recycled cell.
 */
using UnityEngine;

namespace DrumsScripts.Common.TableView
{
    public class TableViewCell : MonoBehaviour, ITableViewCell
    {
        [HideInInspector] public int cellIndex;
        
        public int GetCellIndex()
        {
            return cellIndex;
        }

        public void prepareForReuse()
        {
        }
    }
}
