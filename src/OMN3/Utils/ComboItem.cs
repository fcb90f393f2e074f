/*
 * Pairs a name with an integer index; both can be set through the constructor or the write-only
 * properties, and no member reads them back.
 */
using System;

namespace OMN3.Utils
{
    public class ComboItem
    {
        private string _Name;

        private int _Index;

        /// <summary>
        /// Leaves _Name null and _Index 0 until the setters are used.
        /// </summary>
        public ComboItem()
        {
            
        }

        public ComboItem(string aName, int aIndex)
        {
            _Name = aName;
            _Index = aIndex;
        }
        
        public string Name
        {
            set => _Name = value;
        }

        public int Index
        {
            set => _Index = value;
        }
    }
}
