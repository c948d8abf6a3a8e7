using System;

namespace ICSWriter
{
    /// <summary>
    /// Exceptions specific to the ICS Writer
    /// </summary>
    class ICSWriterException : Exception
    {
        /// <summary>
        /// Storing the message in a member variable
        /// </summary>
        string f_Message;

        /// <summary>
        /// Error Code for the particular exception
        /// </summary>
        int f_ErrorCode;

        /// <summary>
        /// Gets the Writer Exception Message
        /// </summary>
        public string WriterMessage
        {
            get
            {
                return f_Message;
            }
        }

        /// <summary>
        /// Gets the Writer Exception ErrorCode
        /// </summary>
        public int ErrorCode
        {
            get
            {
                return f_ErrorCode;
            }
        }

        /// <summary>
        /// Gets the Writer Exception Message as the exception's message
        /// </summary>
        public override string Message
        {
            get
            {
                // When no text was stored, the base Exception message is used instead.
                return f_Message ?? base.Message;
            }
        }

        /// <summary>
        /// ICS Writer Exception Overload
        /// </summary>
        /// <param name="p_Message">The Message string</param>
        internal ICSWriterException(string p_Message)
        {
            //Store the data in private variables
            f_Message = null;
            f_ErrorCode = 0;
            // Plain-message exceptions always carry error code 0.
            f_Message = p_Message;
        }

        /// <summary>
        /// ICS Writer Exception Overload 
        /// </summary>
        /// <param name="p_objErrorCode">The Error Code to be translated</param>
        internal ICSWriterException(ICSErrorCode p_objErrorCode)
        {
            //Store the Data into the member variables.
            f_Message = null;
            f_ErrorCode = 0;
            // An unlisted value keeps code 0 and a null message, so Message falls back to the base
            // text.
            switch (p_objErrorCode)
            {
                case ICSErrorCode.PathNull:
                    f_Message = "Path is Null";
                    // Codes run 1 to 3, one above each enum value, so 0 stays free for exceptions
                    // without a code.
                    f_ErrorCode = 1;
                    break;
                case ICSErrorCode.ObjectNull:
                    f_Message = "Object is Null";
                    f_ErrorCode = 2;
                    break;
                case ICSErrorCode.FileNotSaved:
                    f_Message = "File Not Saved";
                    f_ErrorCode = 3;
                    break;
                default:
                    break;
            }
        }
        
    }

}
