namespace Com.Bc.Lib.Io {
	public enum EnumLogLevel {
		LL_NO_LOG = -1,
		LL_PRT_MANDATORY,
		LL_ERR_0,   // ex: can't write log file
		LL_ERR_1,   // some error detection 1. maybe same as LL_ERR_0, but with some business logic sens few temp : show msg or ... log result erreur processing. ex: log server data receive, warning or processing result error
		LL_ERR_2,
		LL_WRN_0,   // warning LL_WRN_0
		LL_WRN_1,   // warning LL_WRN_1
		LL_WRN_2,   // warning LL_WRN_2
		LL_RPT_0,   // debug report lower level
		LL_RPT_1,   // debug report lower level
		LL_RPT_2,   // debug report lower level
		LL_RPT_3,   // debug report lower level
		LL_RPT_4,   // debug report lower level
		LL_RPT_5,   // debug report lower level
		Error = LL_ERR_1,   // FileUploadThread 이 쓰는 이름
		Debug = LL_RPT_1,
		Verbose = LL_RPT_4,
    }
}
