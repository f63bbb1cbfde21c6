using System.IO;

namespace DradeZa.Quantum.UILib.Class
{
  public static class Utils
  {
    /// <summary>
    /// Check filename
    /// </summary>
    /// <param name="fileName">Full file name to test</param>
    /// <returns>Is it a valid filename</returns>
    public static bool IsValidFilename(string fileName)
    {
      // Path separators count as invalid here, so a full path fails this check. A null name
      // throws.
      return fileName.IndexOfAny(Path.GetInvalidFileNameChars()) == -1;
    }
    public static bool IsValidPath(string pathName)
    {
      // Checks only the characters; it does not check whether the path exists.
      return pathName.IndexOfAny(Path.GetInvalidPathChars()) == -1;
    }
  }
}
