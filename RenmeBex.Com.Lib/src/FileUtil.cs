/*
 * Static helpers that create, copy, move and delete files, and delete a folder's files by
 * extension, returning a bool instead of throwing. Create, copy and move first make the target's
 * parent folder through Extension.CreateFolder, and return false if it reports failure. Exceptions
 * are caught, passed to Logger and turned into false. The delete helpers treat a file or folder
 * that is already absent as success, and the bulk delete calls the single-file delete for each
 * match.
 */
using System.IO;

namespace RenmeBex.Com.Lib
{
    public class FileUtil
    {
        /// <summary>
        /// Path separators are in the platform's invalid list, so only a bare name passes:
        /// "a/b.txt" gives false on both Windows and Unix, and null or "" gives false before the
        /// check.
        /// </summary>
        public static bool IsFileNameValid(string fileName)
        {
            if (string.IsNullOrEmpty(fileName))
                return false;
            return fileName.IndexOfAny(System.IO.Path.GetInvalidFileNameChars()) < 0;
        }

		public static bool CreateFile(string filePath)
		{
			try
			{
				if (string.IsNullOrWhiteSpace(filePath))
				{
					return false;
				}
				// An existing file is left as it is and still counts as success.
				if (File.Exists(filePath) == false)
				{
					// A bare name such as "x.txt" has an empty directory part, so no folder is
					// created and the file is made relative to the current directory.
					string dir = Path.GetDirectoryName(filePath);
					if (string.IsNullOrEmpty(dir) == false)
					{
						if (!Extension.CreateFolder(dir))
						{
							return false;
						}
					}
					// Close releases the handle that File.Create opens, so the new file is not
					// held open.
					File.Create(filePath).Close();
				}
				return true;
			}
			catch (Exception e)
			{
				Logger.Error("CreateFile failed: " + e.Message);
				Logger.Exception(e);
				return false;
			}
		}

        public static bool CopyFile(string srcFilePath, string destFilePath, bool isCover = true)
        {
            try
            {
                if (!File.Exists(srcFilePath))
                {
                    Logger.Error("CopyFile(): srcFilePath: "+ srcFilePath + " not exists");
                    return false;
                }

                // With isCover false an existing destination is refused here, so File.Copy below
                // never meets it.
                if (!isCover && File.Exists(destFilePath))
                {
                    Logger.Error("CopyFile(): destFilePath: " + destFilePath + " exists");
                    return false;
                }

                string destDir = Path.GetDirectoryName(destFilePath);
                if (!string.IsNullOrEmpty(destDir))
                {
                    if (!Extension.CreateFolder(destDir))
                    {
                        Logger.Error("CopyFile(): create folder, dest folder Not exists");
                        return false;
                    }
                }

                if (File.Exists(destFilePath))
                {
                    Logger.Debug("CopyFile(): destFilePath is exists overwrite");
                }

                // With isCover true an existing destination is replaced.
                File.Copy(srcFilePath, destFilePath, isCover);
                return true;
            }
            catch (Exception e)
            {
                Logger.Exception(e);
                return false;
            }
        }

        /// <summary>
        /// Unlike CopyFile there is no early check for an existing destination. With isCover false,
        /// File.Move throws IOException, which the catch turns into false.
        /// </summary>
        public static bool MoveFile(string srcFilePath, string destFilePath, bool isCover = true)
        {
            try
            {
                if (!File.Exists(srcFilePath))
                {
                    Logger.Error("MoveFile(): srcFilePath: " + srcFilePath + "  not exit");
                    return false;
                }

                string destDir = Path.GetDirectoryName(destFilePath);
                if (!string.IsNullOrEmpty(destDir))
                {
                    if (!Extension.CreateFolder(destDir))
                    {
                        Logger.Error("MoveFile(): create folder, dest folder Not exists");
                        return false;
                    }
                }
            
                if (File.Exists(destFilePath))
                {
                    Logger.Debug("MoveFile(): destFilePath: " + destFilePath + " is exists overwrite");
                }

                File.Move(srcFilePath, destFilePath, isCover);
                return true;
            }
            catch (Exception e)
            {
                Logger.Exception(e);
                return false;
            }
        }

        public static bool DelFile(string sFilePath)
        {
            try
            {
                // A missing file is not an error, so the method returns true.
                if (File.Exists(sFilePath))
                {
                    File.Delete(sFilePath);
                    Logger.Info("DeleteFile Pass");
                }
                return true;
            }
            catch (Exception e)
            {
                Logger.Exception(e);
                return false;
            }
        }

        /// <summary>
        /// Only the top level of the folder is searched. A folder that does not exist counts as
        /// success.
        /// </summary>
        public static bool DelFilesByExtension(string sFolderPath, string sExtension, string sNameContain = "")
        {
            try
            {
                if (!Directory.Exists(sFolderPath))
                {
                    return true;
                }
                string[] allFiles = System.IO.Directory.GetFiles(sFolderPath);
                foreach (string file in allFiles)
                {
                    string extension = System.IO.Path.GetExtension(file);
                    // Path.GetExtension keeps the leading dot and Equals is case-sensitive, so
                    // ".log" matches "a.log" but "log" or "A.LOG" do not.
                    if (sExtension.Equals(extension))
                    {
                        string fileName = System.IO.Path.GetFileNameWithoutExtension(file);

                        // An empty or whitespace name filter deletes every file with the
                        // extension. Otherwise the filter is a case-sensitive substring of the
                        // name without its extension.
                        if (string.IsNullOrWhiteSpace(sNameContain))
                        {
                            // DelFile's result is ignored, so one failed delete neither stops the
                            // loop nor changes the true result.
                            DelFile(file);
                        }
                        else if (fileName.Contains(sNameContain))
                        {
                            DelFile(file);
                        }
                    }
                }
                return true;
            }
            catch (Exception e)
            {
                Logger.Exception(e);
                return false;
            }
        }
    }
}
