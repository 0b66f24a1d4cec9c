/*
 * Orders OrderViewModel items so that those with a backup medium type come before all others.
 * Within each group, items sort by CreatedDate, ascending or descending according to
 * SortByCreationDateAscending. Equal dates compare as 0.
 */
using System;
using System.Collections;

namespace Lanbero.RobotManager.WebGUI.ViewModels
{
    public class OrderComparer : IComparer
    {
        public bool SortByCreationDateAscending { get; set; }

        public int Compare(Object x, Object y)
        {
            var xVM = x as OrderViewModel;
            var yVM = y as OrderViewModel;
            // Any argument that isn't an OrderViewModel compares equal to everything.
            if (xVM == null || yVM == null)
                return 0;

            if (xVM.Model.MediumType.IsBackupMedium && !yVM.Model.MediumType.IsBackupMedium)
                return -1;
            else if (!xVM.Model.MediumType.IsBackupMedium && yVM.Model.MediumType.IsBackupMedium)
                return 1;

            if (this.SortByCreationDateAscending)
            {
                if (xVM.Model.CreatedDate > yVM.Model.CreatedDate)
                    return 1;

                if (xVM.Model.CreatedDate < yVM.Model.CreatedDate)
                    return -1;
            }
            else
            {
                if (xVM.Model.CreatedDate > yVM.Model.CreatedDate)
                    return -1;

                if (xVM.Model.CreatedDate < yVM.Model.CreatedDate)
                    return 1;
            }
            return 0;
        }
    }
}
