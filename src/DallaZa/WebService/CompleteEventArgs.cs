/*
 * Event arguments that carry a finished call's result as an untyped object; any non-null result
 * counts as success.
 */
using System;

namespace DallaZa.WebService
{
    public sealed class CompleteEventArgs : EventArgs
    {
        public object Result { get; set; }
        private CompleteEventArgs()
        {
        }
        public CompleteEventArgs(object result)
        {
            Result = result;
        }
        public bool Succeeded { get { if (Result != null) return true; return false; } }
    }
}
