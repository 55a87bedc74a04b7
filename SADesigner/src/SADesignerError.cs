/*
 * One error found in a diagram or returned by the server: its text, its number, how severe it is
 * and the GUID of the shape it belongs to.
 */
using System;

namespace SADesigner
{
    public class SADesignerError
    {
        private string _errorDescription;
        private int _errorID;
        private ErrorSeverity _errorSeverity;
        private string _associatedShapeGuid;

        public string ErrorDescription
        {
            get { return _errorDescription; }
            set { _errorDescription = value; }
        }

        public int ErrorID
        {
            get { return _errorID; }
            set { _errorID = value; }
        }

        public ErrorSeverity ErrorSeverity
        {
            get { return _errorSeverity; }
            set { _errorSeverity = value; }
        }

        public string AssociatedShapeGuid
        {
            get { return _associatedShapeGuid; }
            set { _associatedShapeGuid = value; }
        }
    }
}
