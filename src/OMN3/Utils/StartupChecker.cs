/*
 * Counts application starts in startupchecker.txt, kept under the working directory's Log folder,
 * or under the save path when SaveData reports platform id 5. CheckForCrashes creates the file
 * holding "0" on first run and returns false; on later runs it reads the number, adds one, writes
 * it back and returns true. ResetStartupCheckerCount overwrites the file with "0", so the count
 * grows with each check and falls back to zero only through that reset. Any I/O failure is written
 * to the debug output and makes CheckForCrashes return false.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Threading.Tasks;

namespace OMN3.Utils
{
    public static class StartupChecker
    {
        private static readonly int _failedStarts;

        /// <summary>
        /// Overwrites the whole file with "0"; the path is built the same way as in
        /// CheckForCrashes, so both methods work on the same file.
        /// </summary>
        private static void UpdateNumberInFile()
        {
            string saveDataPath = Environment.CurrentDirectory + "/Log/";
            // When GetPlatformId returns 5, the save path from SaveData replaces the Log folder.
            if (SaveData.Instance.GetPlatformId() == 5)
            {
                saveDataPath = SaveData.Instance.GetSavePath();
            }

            // StreamWriter with this constructor truncates an existing file, so the earlier count
            // is replaced rather than appended to.
            StreamWriter countWriter = new StreamWriter(@"" + saveDataPath + "/startupchecker.txt");
            countWriter.Write("0");
            countWriter.Close();
        }

        public static void ResetStartupCheckerCount()
        {
            UpdateNumberInFile();
        }

        /// <summary>
        /// Returns true only when an existing file was read and rewritten with a higher count; a
        /// freshly created file or a failed read or write gives false.
        /// </summary>
        public static async Task<bool> CheckForCrashes()
        {
            string saveDataPath = Environment.CurrentDirectory + "/Log/";
            if (SaveData.Instance.GetPlatformId() == 5)
            {
                saveDataPath = SaveData.Instance.GetSavePath();
            }

            // First, See if the file exists.  If not, create it.
            if (File.Exists(@"" + saveDataPath + "/startupchecker.txt") == false)
            {
                try
                {
                    // A failure to create the file, for example a missing Log folder, is only
                    // logged, and the method then returns false.
                    StreamWriter file = new StreamWriter(@"" + saveDataPath + "/startupchecker.txt");
                    file.Write("0");
                    file.Flush();
                    file.Close();
                }
                catch (Exception ex)
                {
                    Debug.WriteLine(ex.Message);
                }
            }
            else
            {
                try
                {
                    StreamReader countReader = new StreamReader(@"" + saveDataPath + "/startupchecker.txt");
                    // The whole file is read as one string, so it must hold a bare integer for
                    // Int32.Parse to accept it.
                    string startCount = countReader.ReadToEnd();
                    countReader.Close();

                    int startCountInt = 0;

                    // An empty file skips parsing and the count stays at 0.
                    if ((startCount != "") && (startCount != string.Empty))
                    {
                        try
                        {
                            startCountInt = Int32.Parse(startCount);
                        }
                        catch (Exception ex)
                        {
                            // Text that is not an integer is logged and also leaves the count at
                            // 0, so the file is rewritten as "1".
                            Debug.WriteLine(ex.Message);
                        }
                    }

                    // Example: a file holding "2" is rewritten as "3" and the method returns true.
                    startCountInt = startCountInt + 1;

                    StreamWriter countWriter = new StreamWriter(@"" + saveDataPath + "/startupchecker.txt");
                    countWriter.Write(startCountInt.ToString());
                    countWriter.Flush();
                    countWriter.Close();

                    return true;
                }
                catch (Exception ex)
                {
                    Debug.WriteLine(ex.Message);
                }
            }

            return false;
        }
    }
}
