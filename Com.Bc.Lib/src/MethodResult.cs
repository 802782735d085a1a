/*
 * Carries an outcome as an integer code plus a message, with zero meaning success. Implicit
 * conversions let a bare int or string stand in for a result and let a result be read back as int,
 * string or bool. An int picks a stock message by its sign, and a string becomes a failure
 * carrying that text.
 */
namespace Com.Bc.Lib
{
    /// <summary>
    /// 처리 결과 클래스
    /// </summary>
    public class MethodResult
    {
        #region - Class Constant Field Definition

        public static int SUCCESS_CODE = 0;

        public static int FAIL_CODE = -1;

        #endregion

        private int errorCode;

        #region 접근자 - ErrorCode

        /// <summary>
        /// 처리 결과 코드
        /// </summary>
        public int ErrorCode
        {
            get { return errorCode; }
            set { errorCode = value; }
        }

        #endregion

        private string errorMessage;

        #region 접근자 - ErrorMessage

        /// <summary>
        /// 처리 결과 메시지
        /// </summary>
        public string ErrorMessage
        {
            get { return errorMessage; }
            set { errorMessage = value; }
        }

        #endregion

        /// <summary>
        /// 생성자
        /// </summary>
        public MethodResult()
        {
            ErrorCode = SUCCESS_CODE;
            ErrorMessage = "";
        }

        /// <summary>
        /// 생성자
        /// </summary>
        /// <param name="errorCode"></param>
        /// <param name="errorString"></param>
        public MethodResult(int errorCode, string errorString)
        {
            this.ErrorCode = errorCode;
            this.ErrorMessage = errorString;
        }

        public static implicit operator MethodResult(int intValue)
        {
            // The sign picks the message: 0 gives "Success", 5 gives "Warning" and -3 gives
            // "Fail", and the code itself is kept unchanged.
            if (intValue == SUCCESS_CODE)
            {
                return new MethodResult(intValue, "Success");
            }
            else if (intValue > SUCCESS_CODE)
            {
                return new MethodResult(intValue, "Warning");
            }
            else
            {
                return new MethodResult(intValue, "Fail");
            }
        }

        public static implicit operator MethodResult(string stringValue)
        {
            // Any text, even empty, becomes a failure with code -1 and that text as its message.
            return new MethodResult(FAIL_CODE, stringValue);
        }

        public static implicit operator int(MethodResult result)
        {
            return result.ErrorCode;
        }
        public static implicit operator string(MethodResult result)
        {
            return result.ErrorMessage ?? "";
        }
        public static implicit operator bool(MethodResult result)
        {
            // Positive warning codes also read as false, so only code 0 converts to true.
            return result.ErrorCode == SUCCESS_CODE;
        }
        public override string ToString()
        {
            // This goes through the string conversion above, so a result prints its message, or
            // empty text when the message is null.
            return this;
        }

    }
}
