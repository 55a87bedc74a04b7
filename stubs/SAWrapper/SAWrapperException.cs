// Stand-in for SAException.SAWrapperException, the exception the modelling tool's COM wrapper throws.
// IMFErrorCode holds the tool's HRESULT sign-extended; a wrapper error code, if any, is in Data["m_ErrorNumber"] as a long.
using System;

namespace SAException
{
    public class SAWrapperException : Exception
    {
        public long IMFErrorCode;

        public SAWrapperException(string message, long imfErrorCode, long wrapperErrorCode) : base(message)
        {
            IMFErrorCode = imfErrorCode;
            if (wrapperErrorCode != 0)
            {
                Data["m_ErrorNumber"] = wrapperErrorCode;
            }
        }
    }
}
