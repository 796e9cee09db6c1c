using System;

namespace HEM2XML
{
    /// <summary>
    /// Thrown inside an export when the user cancels; hemError is shown on the status line.
    /// </summary>
    public class UserCancelException : Exception
    {
        public string hemError;

        public UserCancelException(string message) : base(message)
        {
            hemError = message;
        }
    }
}
