using DallaZa.Properties;
using Microsoft.Office.Interop.Outlook;
using Microsoft.WindowsAzure.Storage;
using Microsoft.WindowsAzure.Storage.Auth;
using Microsoft.WindowsAzure.Storage.Blob;
using Newtonsoft.Json;
using System;
using System.Net.Cache;
using System.Windows;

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
