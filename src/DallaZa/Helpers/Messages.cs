using System;
using System.Windows.Forms;

namespace DallaZa
{
    public static class Messages
    {
        // an Outlook window given by its handle, as the owner of a message box
        private class OwnerWindow : IWin32Window
        {
            public OwnerWindow(IntPtr handle) { Handle = handle; }
            public IntPtr Handle { get; private set; }
        }

        public static void ShowWarning(string text)
        {
            MessageBox.Show(text, strings.ProductName, MessageBoxButtons.OK, MessageBoxIcon.Warning);
        }

        public static void ShowWarning(IntPtr ownerHandle, string text)
        {
            // Mono's message box takes only its own windows as owners (a foreign handle throws there)
            IWin32Window owner = Control.FromHandle(ownerHandle);
            if (owner == null && ownerHandle != IntPtr.Zero && Type.GetType("Mono.Runtime") == null)
                owner = new OwnerWindow(ownerHandle);
            if (owner == null)
                ShowWarning(text);
            else
                MessageBox.Show(owner, text, strings.ProductName, MessageBoxButtons.OK, MessageBoxIcon.Warning);
        }

        public static void ShowInformation(string text)
        {
            MessageBox.Show(text, strings.ProductName, MessageBoxButtons.OK, MessageBoxIcon.Information);
        }
    }
}
