/*
 * Groups items into unlocked files, locked files and folder paths, with a size on disk.
 */
using System.Collections.Generic;

namespace MisaLin.Controllers
{
    interface IContextItemParser
    {
        List<FileItem> UnlockedFiles { get; set; }
        List<FileItem> LockedFiles { get; set; }
        List<string> Folders { get; set; }
        long SizeOnDisk { get; set; }
    }
}
