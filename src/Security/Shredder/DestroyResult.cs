/*
 * Outcome of destroying a file: missing tool, missing file, locked file.
 */
namespace MisaLin.Security.Shredder
{
    public enum DestroyResult
    {
        Success,
        Fail,
        NoTool,
        FileDoesNotExist,
        FileLocked,
    }
}
