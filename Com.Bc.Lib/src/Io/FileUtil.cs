/*
 * Checks that a folder exists, optionally creating it, and adds or strips one trailing slash or
 * backslash on a path string. Both static methods turn any exception into a failure value, false
 * or null, instead of throwing.
 */
using System;
using System.IO;

namespace Com.Bc.Lib.Io
{
    public class FileUtil
    {
        /// <summary>
        /// ディレクトリの存在を確認する
        /// </summary>
        /// <param name="path">対象となるパス</param>
        /// <param name="bCreate">存在しない場合に生成するか？</param>
        /// <returns>終了コード</returns>
        public static bool CheckDirectory(string path, bool bCreate = false)
        {
            try
            {
                // Relative paths resolve against the current directory. A null, empty or malformed
                // path throws here and ends as false.
                string s1 = Path.GetFullPath(path);
                DirectoryInfo dirInfo = new DirectoryInfo(s1);
                if (!dirInfo.Exists)
                {
                    if (bCreate)
                    {
                        dirInfo.Create();
                        // DirectoryInfo caches Exists, so a fresh instance is needed to see the
                        // folder that Create just made.
                        dirInfo = new DirectoryInfo(s1);
                    }
                }

                return dirInfo.Exists;
            }
            catch
            {
                return false;
            }
        }

        /// <summary>
        /// パスの末尾の / or \ をチェックする。
        /// </summary>
        /// <param name="path"></param>
        /// <returns></returns>
        public static string CheckEndSlashFromPath(string path, bool bEndSlash = false)
        {
            try
            {
                path = path.Trim();
                // An empty or blank string has no last character, so the index throws and null is
                // returned.
                if ((path[path.Length - 1] == '/') || (path[path.Length - 1] == '\\'))
                {
                    if (!bEndSlash)
                    {
                        // Only one character is removed, so a// becomes a/.
                        path = path.Substring(0, path.Length - 1);
                    }
                }
                else
                {
                    if (bEndSlash)
                    {
                        // The appended separator follows the path's own style: a/b becomes a/b/,
                        // while C:\work becomes C:\work\.
                        if (path.IndexOf('/') >= 0)
                        {
                            path = path + '/';
                        }
                        else
                        {
                            path = path + '\\';
                        }
                    }
                }

                return path;
            }
            catch
            {
                return null;
            }
        }
    }
}
