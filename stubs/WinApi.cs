// Stand-in for user32's FindWindow and PostMessage, which Mono lacks. It reaches only this
// process's own windows: FindWindow looks up an open form by its caption, and PostMessage posts
// into Mono's own window queue (the internal XplatUI.PostMessage, reached by reflection), so the
// message arrives at the form's WndProc; HWND_BROADCAST posts to every open form.
using System;
using System.Reflection;
using System.Windows.Forms;
using VirtualScannerLink;

namespace MySystem
{
    public static class WinApi
    {
        public static IntPtr FindWindow(string lpClassName, string lpWindowName)
        {
            foreach (Form form in GetOpenForms())
            {
                if (form.Text == lpWindowName)
                {
                    return form.Handle;
                }
            }
            return IntPtr.Zero;
        }

        public static bool PostMessage(IntPtr hWnd, int Msg, IntPtr wParam, IntPtr lParam)
        {
            if (hWnd != new IntPtr(VirtualScannerLinkMessage.HWND_BROADCAST))
            {
                return Post(hWnd, Msg, wParam, lParam);
            }
            bool posted = false;
            foreach (Form form in GetOpenForms())
            {
                posted |= Post(form.Handle, Msg, wParam, lParam);
            }
            return posted;
        }

        /// <summary>
        /// The open forms that have a window.
        /// </summary>
        private static Form[] GetOpenForms()
        {
            Form[] forms = new Form[0];
            try
            {
                FormCollection openForms = Application.OpenForms;
                forms = new Form[openForms.Count];
                ((System.Collections.ICollection)openForms).CopyTo(forms, 0);
            }
            catch
            {
            }
            return Array.FindAll(forms, delegate(Form form) { return form != null && form.IsHandleCreated; });
        }

        private static bool Post(IntPtr hWnd, int Msg, IntPtr wParam, IntPtr lParam)
        {
            Type xplatUI = typeof(Form).Assembly.GetType("System.Windows.Forms.XplatUI");
            foreach (MethodInfo method in xplatUI.GetMethods(BindingFlags.Static | BindingFlags.NonPublic | BindingFlags.Public))
            {
                ParameterInfo[] parameters = method.GetParameters();
                if (method.Name == "PostMessage" && parameters.Length == 4 && parameters[0].ParameterType == typeof(IntPtr))
                {
                    return (bool)method.Invoke(null, new object[] { hWnd, Enum.ToObject(parameters[1].ParameterType, Msg), wParam, lParam });
                }
            }
            return false;
        }
    }
}
