/*
 * A level-filtered text logger that appends one line per call to a file per day or per hour under
 * a base directory. SetLogger fixes the level limit, directory, prefix and hourly switch. Each
 * Write builds the file name from the current time and then, under WriteLock, writes through the
 * shared Writer when IsFileOpenContinue is true, or opens, writes and closes a temporary
 * StreamWriter otherwise. The StackFrame overload adds the caller's source file, line and method
 * to the line. Write reports failure by returning false, and returns true when the entry is
 * filtered out.
 */
using System;
using System.Diagnostics;
using System.IO; 
using System.Threading;


namespace Com.Bc.Lib
{
    namespace Io
    {
        public class Logger
        {
            /// <summary>
            /// Write indexes this array by the level's integer value. A level outside the 13
            /// entries throws inside Write's try, and Write then returns false.
            /// </summary>
            public static string[] LogLevelString = new String[]{"RM", "E0", "E1", "E2", "W0", "W1", "W2", "R0", "R1", "R2", "R3", "R4", "R5"};
            /// <summary>
            /// An instance lock guarding Writer, LogFileName and every file write, so one Logger
            /// serializes its callers. Separate Logger instances do not lock each other.
            /// </summary>
            readonly object WriteLock = new object();

            public const EnumLogLevel DEFAULT_LOG_LEVEL_LIMIT = EnumLogLevel.LL_RPT_3;
            public const string DEFAULT_LOG_FILE_BASE_DIRECTORY = "../log/";
            public const string DEFAULT_LOG_FILE_PREFIX = "PROG_";

            /// <summary>
            /// Starts at LL_NO_LOG, so its directory is not created at construction. SetLogger can
            /// later change its level and location.
            /// </summary>
            public static Logger SLogger = new Logger(EnumLogLevel.LL_NO_LOG, "c:\\temp", DEFAULT_LOG_FILE_PREFIX, false);

            private bool BoolFileOpenContinue; // true 일 경우 파일을 닫기 않고 계속 기록 한다.
            private string LogFileName;
            private StreamWriter Writer; // FileOpenContinue =true; 일때는 열림 상태를 유지한다. *< FileOpenContinue=false;시 Dispose(); >*
                                         // 초기 위치는 NULL이다.
            private EnumLogLevel m_LimitLogLevel; // 로그 파일에 기록되는 제한 LogLevel
            private string m_LogFileBaseDirectory; // 로그 파일의 기본 디렉토리
            private string m_FilePrefix; // 파일 prefix
            /// <summary>
            /// When true, the file name gains _HH so that each hour gets its own file.
            /// </summary>
            private bool m_IsSaveFileByHour; // true : 파일 하나당 1 시간 - 파일명 : Textremover_20080310_15.log
                            // false : 파일 하나당 1 일 - 파일명 : Textremover_20080310.log

            public EnumLogLevel LimitLogLevel { get => m_LimitLogLevel; set => m_LimitLogLevel = value; }
            public string LogFileBaseDirectory { get => m_LogFileBaseDirectory; private set => m_LogFileBaseDirectory = value; }
            public string FilePrefix { get => m_FilePrefix; private set => m_FilePrefix = value; }
            public bool IsSaveFileByHour { get => m_IsSaveFileByHour; private set => m_IsSaveFileByHour = value; }

            public bool IsFileOpenContinue
            {
                get { return BoolFileOpenContinue; }
                set
                {
                    // Takes the same lock as Write, so the shared writer is never disposed in the
                    // middle of a write.
                    lock (WriteLock)
                    {
                        // Turning continuous mode off disposes and drops the shared writer, so
                        // later writes open a file per call. Turning it on opens nothing until the
                        // next Write.
                        if (!value)
                        {
                            if (Writer != null)
                            {
                                try
                                {
                                    Writer.Dispose();
                                    Writer.Close();
                                }
                                catch (Exception )
                                {												
                                }
                                LogFileName = null;
                                Writer = null;
                            }
                        }
                        BoolFileOpenContinue = value;
                    }
                }
            }


            public Logger()
            {
                SetLogger(Logger.DEFAULT_LOG_LEVEL_LIMIT, Logger.DEFAULT_LOG_FILE_BASE_DIRECTORY, Logger.DEFAULT_LOG_FILE_PREFIX, false);
            }
            public Logger(EnumLogLevel logLevel, string logFileBaseDirectory, string filePrefix, bool isSaveFileByHour)
            {
                SetLogger(logLevel, logFileBaseDirectory, filePrefix, isSaveFileByHour);
            }

            /// <summary>
            /// Sets the fields in order. An exception, such as from a null or empty directory, is
            /// swallowed and leaves the fields already set in place.
            /// </summary>
            public void SetLogger(EnumLogLevel logLevel, string logFileBaseDirectory, string filePrefix, bool isSaveFileByHour)
            {
                try
                {
                    LimitLogLevel = logLevel;
                    LogFileBaseDirectory = logFileBaseDirectory.Trim();
                    IsSaveFileByHour = isSaveFileByHour;
                    FilePrefix = filePrefix;

                    // Appends a backslash when the last character is not one; for example,
                    // "../log/" becomes "../log/\". An empty trimmed string fails here on index
                    // -1.
                    if (LogFileBaseDirectory[LogFileBaseDirectory.Length - 1] != '\\')
                        LogFileBaseDirectory += "\\";
                    if (logLevel != EnumLogLevel.LL_NO_LOG)
                    {
                        // The existence check and creation use the untrimmed argument, and they
                        // run only when logging is enabled.
                        if (!Directory.Exists(logFileBaseDirectory))
                            Directory.CreateDirectory(logFileBaseDirectory);
                    }
                }
                catch
                {
                }
            }

            /// <param name="logLevel">레벨은 로그의 중요도에 따라 값을 작게해서 사용</param>

            public bool Write(EnumLogLevel logLevel, string logData, params object[] keys)
            {
                string newFileName;
                DateTime currentTime = DateTime.Now;

                if (logLevel > LimitLogLevel)
                {
                    // True : 성공과 무관하며 미기록 때문 에러가 아니다. 
                    return true;
                }

                // The name is the base directory, the prefix, a four-digit year and two-digit
                // month and day, then _HH when hourly, then ".log". For example, prefix PROG_
                // writing at hour 15 gives PROG_yyyyMMdd_15.log with digits in place of the
                // letters.
                if (IsSaveFileByHour)
                {
                    newFileName = string.Format("{0}{1}{2:D4}{3:D2}{4:D2}_{5:D2}.log", LogFileBaseDirectory, FilePrefix, currentTime.Year, currentTime.Month, currentTime.Day, currentTime.Hour);
                }
                else
                {
                    newFileName = string.Format("{0}{1}{2:D4}{3:D2}{4:D2}.log", LogFileBaseDirectory, FilePrefix, currentTime.Year, currentTime.Month, currentTime.Day);
                }

                StreamWriter tempWriter = null;
                // The lock is taken before the try, so the finally's Monitor.Exit always matches
                // it, including after the return statements inside.
                Monitor.Enter(WriteLock);
                try
                {
                    String tempStr;

                    if (BoolFileOpenContinue)
                    {
                        // Disposes the open writer whenever the new name differs from LogFileName.
                        // LogFileName is only ever cleared to null, here and in the setter.
                        if (Writer != null && newFileName.CompareTo(LogFileName) != 0)
                        {
                            Writer.Dispose();
                            Writer.Close();
                            Writer = null;
                            LogFileName = null;
                        }
                        try
                        {
                            // 계속 기록하기에--Open 파일명이 없으면 생성한다
                            if (Writer == null) Writer = new StreamWriter(newFileName, true);
                            tempStr = "";
                            // Wraps each key in brackets; for example, keys ("A", 5) give
                            // "[A][5]", and no keys give an empty string.
                            foreach (object key in keys)
                            {
                                tempStr += string.Format("[{0}]", key);
                            }

                            // Writes "[level][HH:mm:ss.fff]keys : data". Newlines in the data
                            // become CRLF plus two tabs, so continuation lines are indented under
                            // the entry.
                            Writer.WriteLine("[{0}][{1:D2}:{2:D2}:{3:D2}.{4:D3}]{5} : {6}",
                                LogLevelString[(int)logLevel], currentTime.Hour, currentTime.Minute, currentTime.Second, currentTime.Millisecond,
                                tempStr, logData.Replace("\n", "\r\n\t\t"));

                            // Flushes so the text reaches the file while the writer stays open.
                            Writer.Flush();
                        }
                        catch
                        {
                            return false;
                        }
                    }
                    else
                    {
                        // 파일 한번 기록후 닫기 때문에 매번 Open 한다
                        try
                        {
                            // The per-call writer is closed after one line. The finally disposes
                            // it again if an exception left it open.
                            tempWriter = new StreamWriter(newFileName, true);

                            tempStr = "";
                            foreach (object key in keys)
                            {
                                tempStr += string.Format("[{0}]", key);
                            }

                            tempWriter.WriteLine("[{0}][{1:D2}:{2:D2}:{3:D2}.{4:D3}]{5} : {6}",
                                LogLevelString[(int)logLevel], currentTime.Hour, currentTime.Minute, currentTime.Second, currentTime.Millisecond,
                                tempStr, logData.Replace("\n", "\r\n\t\t"));

                            tempWriter.Close();
                        }
                        catch (Exception)
                        {
                            return false;
                        }
                    }
                }
                catch
                {
                    return false;
                }
                finally
                {
                    if (tempWriter != null) tempWriter.Dispose();
                    Monitor.Exit(WriteLock);
                }

                return true;
            }
            /// <summary>
            /// Same flow as the overload above, with the call site taken from frame added in
            /// brackets before the data.
            /// </summary>
            public bool Write(StackFrame frame, EnumLogLevel logLevel, string logData, params object[] keys)
            {
                string newFileName;
                DateTime currentTime = DateTime.Now;

                if (logLevel > LimitLogLevel)
                {
                    // True : 성공과 무관하며 미기록 때문 에러가 아니다. 
                    return true;
                }

                if (IsSaveFileByHour)
                {
                    newFileName = string.Format("{0}{1}{2:D4}{3:D2}{4:D2}_{5:D2}.log", LogFileBaseDirectory, FilePrefix, currentTime.Year, currentTime.Month, currentTime.Day, currentTime.Hour);
                }
                else
                {
                    newFileName = string.Format("{0}{1}{2:D4}{3:D2}{4:D2}.log", LogFileBaseDirectory, FilePrefix, currentTime.Year, currentTime.Month, currentTime.Day);
                }

                StreamWriter tempWriter = null;
                Monitor.Enter(WriteLock);
                try
                {
                    String tempStr;
                    String callStackStr;
                    string tStr;
                    int idx;

                    if (BoolFileOpenContinue)
                    {
                        if (Writer != null && newFileName.CompareTo(LogFileName) != 0)
                        {
                            Writer.Dispose();
                            Writer.Close();
                            Writer = null;
                            LogFileName = null;
                        }
                        try
                        {
                            // 계속 기록하기에--Open 파일명이 없으면 생성한다
                            if (Writer == null) Writer = new StreamWriter(newFileName, true);
                            tempStr = "";
                            foreach (object key in keys)
                            {
                                tempStr += string.Format("[{0}]", key);
                            }

                            // file.cs(11),<StartByteQueuingThread> : 형식으로 표기
                            callStackStr = "";
                            try
                            {                        
                                tStr = frame.GetFileName();
                                // Only the part after the last backslash is kept. When idx is 0 or
                                // there is no backslash, the whole name is used.
                                idx = tStr.LastIndexOf('\\');

                                if (idx > 0)
                                {
                                    tStr = tStr.Substring(idx + 1);
                                }
                                // Produces text such as "Foo.cs,42,Run".
                                callStackStr = String.Format("{0},{1},{2}", tStr, frame.GetFileLineNumber(), frame.GetMethod().Name);
                            }
                            catch
                            {
                            }

                            // If GetFileName returned null (no debug symbols), the exception was
                            // caught above, callStackStr stays empty, and the line is still
                            // written with empty brackets.
                            Writer.WriteLine("[{0}][{1:D2}:{2:D2}:{3:D2}.{4:D3}]{5} : [{6}] {7}",
                                LogLevelString[(int)logLevel], currentTime.Hour, currentTime.Minute, currentTime.Second, currentTime.Millisecond,
                                tempStr, callStackStr, logData.Replace("\n", "\r\n\t\t"));

                            Writer.Flush();
                        }
                        catch
                        {
                            return false;
                        }
                    }
                    else
                    {
                        // 파일 한번 기록후 닫기 때문에 매번 Open 한다
                        try
                        {
                            tempWriter = new StreamWriter(newFileName, true);

                            tempStr = "";
                            foreach (object key in keys)
                            {
                                tempStr += string.Format("[{0}]", key);
                            }

                            // file.cs(11),<StartByteQueuingThread> : 형식으로 표기
                            callStackStr = "";
                            try
                            {
                                tStr = frame.GetFileName();
                                idx = tStr.LastIndexOf('\\');

                                if (idx > 0)
                                {
                                    tStr = tStr.Substring(idx + 1);
                                }
                                callStackStr = String.Format("{0},{1},{2}", tStr, frame.GetFileLineNumber(), frame.GetMethod().Name);
                            }
                            catch
                            {
                            }

                            tempWriter.WriteLine("[{0}][{1:D2}:{2:D2}:{3:D2}.{4:D3}]{5} : [{6}] {7}",
                                LogLevelString[(int)logLevel], currentTime.Hour, currentTime.Minute, currentTime.Second, currentTime.Millisecond,
                                tempStr, callStackStr, logData.Replace("\n", "\r\n\t\t"));

                            tempWriter.Close();
                        }
                        catch (Exception)
                        {
                            return false;
                        }
                    }
                }
                catch
                {
                    return false;
                }
                finally
                {
                    if (tempWriter != null) tempWriter.Dispose();
                    Monitor.Exit(WriteLock);
                }

                return true;
            }
        }
    }
}
