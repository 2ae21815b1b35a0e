namespace Telmelia.BIM.Revit.LogiDll.Client
{
    ///<summary>Command line arguments of connector process.</summary>
    public static class ConnectorServiceProcessArguments
    {
        /// <summary>
        /// force debugging on Orga sql statements
        /// </summary>
        public const string OrgaDebug = "/ORGADEBUG";
        /// <summary>
        /// ori dll's are used from path even to dlls on same folder in DLL folder
        /// </summary>
        public const string NoCopyLocal = "/NOCOPYLOCAL";
        /// <summary>
        /// for debuging of problems on computers in Windows start
        /// </summary>
        public const string WinStartDebug = "/WINSTARTDEBUG";
        /// <summary>
        /// starting new invisible development Excel workbook for report development +DEBUGREPORTS+ONLYREPORTEDITOR
        /// </summary>
        public const string Reports = "/REPORTS";
        /// <summary>
        /// cause exception in routine Globalization to generate dump file
        /// </summary>
        public const string DebugReports = "/DEBUGREPORTS";
        /// <summary>
        /// allows to attach to process running of LogiDrvWin as debugger with Visual Studio
        /// </summary>
        public const string Debug = "/DEBUG";
        /// <summary>
        /// ini file with all libraries paths for each version of Logidrive (outside Logicut)
        /// </summary>
        public const string LogiPathIni = @"C:\development\git\logipath.ini";
        /// <summary>
        /// prepares and runs log+resources.ExE with folder with log files
        /// </summary>
        public const string LogResources = "/LOGRESOURCES";
        ///<summary>Prefix of the status report path argument.</summary>
        public const string StatusReportPathPrefix = "pp:";
    }
}
