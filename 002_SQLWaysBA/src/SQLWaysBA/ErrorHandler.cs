/*
 * Turns an error code into readable text. One bootstrapper-specific HRESULT is mapped to a
 * localized message. Any other code is passed to the system's FormatMessage, which allocates an
 * ANSI buffer; the text is copied out and the buffer is freed. An empty string means no text was
 * found. Of the three FormatMessage declarations, the call matches the one that takes a ref buffer
 * and IntPtr arguments.
 */
using System;
using System.Globalization;
using System.Runtime.InteropServices;
using System.Text;


namespace SQLWaysBA
{
    public static class ErrorHandler
    {
        [DllImport("kernel32.dll")]
        static extern uint FormatMessage(
                    uint flags,
                    IntPtr source,
                    uint messageId,
                    uint languageId,
                    [Out] StringBuilder buffer,
                    uint size,
                    IntPtr arguments);

        [DllImport("Kernel32.dll", SetLastError = true)]
        static extern uint FormatMessage(
            uint dwFlags,
            IntPtr lpSource,
            uint dwMessageId,
            uint dwLanguageId,
            ref IntPtr lpBuffer,
            uint nSize,
            IntPtr pArguments
        );

        [DllImport("Kernel32.dll", SetLastError = true)]
        static extern uint FormatMessage(
            uint dwFlags,
            IntPtr lpSource,
            uint dwMessageId,
            uint dwLanguageId,
            ref IntPtr lpBuffer,
            uint nSize,
            String[] pArguments
        );

        [DllImport("kernel32.dll", SetLastError = true)]
        static extern IntPtr LocalFree(IntPtr hMem);

        public static string GetErrorDescription(uint errorCode)
        {
            string msg = "";

            // The UI culture name, such as "de-DE", goes to the localization lookup, which falls
            // back to "de" and then to the default language.
            string locale = CultureInfo.CurrentUICulture.Name;

            if (errorCode == E_MBAHOST_NET452_ON_WIN7RTM)
            {
                msg = LocalizationManager.Instance.GetLocalizedText("NET452WIN7RTMErrorMessageText", locale);
            }
            else
            {
                uint FORMAT_MESSAGE_ALLOCATE_BUFFER = 0x00000100;
                uint FORMAT_MESSAGE_FROM_SYSTEM = 0x00001000;
                uint FORMAT_MESSAGE_MAX_WIDTH_MASK = 0x000000FF;
                uint FORMAT_MESSAGE_IGNORE_INSERTS = 0x00000200;
                // ALLOCATE_BUFFER makes the system allocate the text, which LocalFree must
                // release. MAX_WIDTH_MASK drops the message's line breaks. IGNORE_INSERTS keeps
                // placeholders such as %1 as they are, since no arguments are given.
                uint dwFlags = FORMAT_MESSAGE_ALLOCATE_BUFFER | FORMAT_MESSAGE_FROM_SYSTEM | FORMAT_MESSAGE_MAX_WIDTH_MASK | FORMAT_MESSAGE_IGNORE_INSERTS;
                IntPtr lpBuffer = IntPtr.Zero;
                // Passing language id 0 lets the system choose the message language by its own
                // default search order.
                uint dwChars = FormatMessage(
                dwFlags, // flags
                IntPtr.Zero, // source
                errorCode, // message id
                0, // language id
                ref lpBuffer, // pointer to the message buffer
                0, // buffer size
                IntPtr.Zero); // arguments
                Logger.Log(string.Format("FormatMessage dwChars = {0}", dwChars));
                // FormatMessage returns the number of characters written, and 0 means failure. In
                // that case msg stays "" and there is no buffer to free.
                if (dwChars > 0)
                {
                    // Extract text from the ANSI error message buffer
                    msg = Marshal.PtrToStringAnsi(lpBuffer);
                    Logger.Log(string.Format("FormatMessage msg = {0}", msg));
                    // LocalFree returns IntPtr.Zero on success, so lpBuffer no longer points at
                    // the freed memory.
                    lpBuffer = LocalFree(lpBuffer);
                }
            }

            return msg;
        }//GetErrorDescription

        /// <summary>
        /// Traced through MakeHResult: 0x80000000 | (500 &lt;&lt; 16 = 0x01F40000) | 1000 (0x3E8)
        /// gives 0x81F403E8.
        /// </summary>
        static uint E_MBAHOST_NET452_ON_WIN7RTM { get { return (MakeHResult(FACILITY_WIX, eMbaHostNet452onWin7Rtm)); } }

        /// <summary>
        /// Sets the severity bit, places the facility from bit 16 up and puts the code in the low
        /// 16 bits. The facility must fit in the bits below 31, and the code must be below 0x10000
        /// so it does not spill into the facility.
        /// </summary>
        static uint MakeHResult(uint facility, uint errorNo) { return ((0x80000000) | (facility << 16) | (errorNo)); }

        static uint FACILITY_WIX { get { return (500); } }

        static uint eMbaHostNet452onWin7Rtm = 1000;
    }
    class Hresult
    {
        /// <summary>
        /// A failure HRESULT has its top bit set, so read as an int it is negative. Zero and any
        /// positive value count as success.
        /// </summary>
        public static Boolean Succeeded(int status)
        {
            return status >= 0;
        }
    }

   


}//namespace
