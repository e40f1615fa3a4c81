/*
 * Orders FileDup items by ADuplicate4Length, parsed as a long, from largest to smallest, for use
 * as a sort comparer.
 */
using System;
using System.Collections.Generic;

namespace Duplicate_File_Lord.Classes
{
    class Cmp : IComparer<FileDup>
    {
        public int Compare(FileDup file1, FileDup file2)
        {
            int result = 1;

            if (file1 != null && file2 != null)
            {
                long t1 = long.Parse(file1.ADuplicate4Length);
                // The arguments are swapped to sort descending: lengths "10" and "20" give
                // 20.CompareTo(10) = 1, so file1 sorts after file2.
                result = long.Parse(file2.ADuplicate4Length).CompareTo(t1);
            }

            return result;
        }
    }
}
