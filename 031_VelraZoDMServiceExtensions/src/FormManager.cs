/*
 * Tracks open forms in one static, process-wide list so they can all be closed together. Register
 * and UnRegister add and remove a form under its hash code, and Dispose sets Disposing, closes
 * every registered form and empties the list. Every access to the list takes a lock on it.
 */
using System;
using System.Diagnostics;
using System.Collections.Specialized;
using System.Windows.Forms;


namespace VelraZo.DMServiceExtensions
{
    /// <summary>
    /// Keeps track of the open forms and their status.
    /// </summary>
    internal class FormManager
    {
        private static ListDictionary _list = new ListDictionary();
        internal static bool Disposing = false;

        internal static void Register(Form form)
        {
            lock (_list)
            {
                // The key is the form's hash code, so ListDictionary.Add throws ArgumentException
                // if a form with the same key is already registered.
                _list.Add(form.GetHashCode(), form);
            }
        }
        internal static void UnRegister(Form form)
        {
            lock (_list)
            {
                _list.Remove(form.GetHashCode());
            }
        }
        internal static void Dispose()
        {
            try
            {   
                // The flag is set before any form is closed, so code running during those closes
                // sees it as true.
                Disposing = true;
                lock (_list)
                { 
                    foreach (Form frm in _list.Values)
                    { 
                        frm.Close();
                    }
                    _list.Clear(); 
                }
            }
            catch(Exception e)
            {
                // Any exception is written to trace output and swallowed. Forms after the failing
                // one are not closed, and the list is not cleared.
                Trace.WriteLine(e.Message);
            }
        }
    }
}
