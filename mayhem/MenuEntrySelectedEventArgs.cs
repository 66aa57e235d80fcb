/*
 * Carries the index of a selected menu entry to event handlers; the index is set once and
 * read-only.
 */
using System;

namespace mayhem
{
    #region Event Arguments
    public class MenuEntrySelectedEventArgs : EventArgs
    {
        int index;


        public MenuEntrySelectedEventArgs(int index)
        {
            this.index = index;
        }
        public int Index
        {
            get { return index; }
        }
    }
    #endregion
}
