using Duplicate_File_Lord.Windows;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Windows;
using Microsoft.Win32;
using Application = System.Windows.Application;
using MessageBox = System.Windows.MessageBox;
using System.Resources;
using Duplicate_File_Lord.Data;

namespace Duplicate_File_Lord.Classes
{
    /// <summary>
    /// Orders FileDup items by ADuplicate4Length parsed as a number, largest first.
    /// </summary>
    class Cmp : IComparer<FileDup>
    {
        public int Compare(FileDup student1, FileDup student2)
        {
            int result = 1;

            // A null on either side returns 1 instead of throwing; a non-numeric length throws
            // from long.Parse.
            if (student1 != null && student2 != null)
            {
                long t1 = long.Parse(student1.ADuplicate4Length);
                // Arguments reversed so larger lengths sort earlier: 500 vs 200 gives 1.
                result = long.Parse(student2.ADuplicate4Length).CompareTo(t1);
            }

            return result;
        }
    }
}
