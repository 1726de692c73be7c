/*
 * Keeps a lease on a resource alive by sending keep-alive calls from a background thread. A
 * derived class passes a pulse interval and resource key to the constructor, which fill the
 * descriptor sent with each call. It then calls StartPulse to launch the loop and EndPulse to stop
 * it. Between calls the thread waits on the kill event, so EndPulse wakes it without waiting out
 * the interval. The loop also stops when the server returns a count of zero or less, or on any
 * exception, which is shown in a message box.
 */
using System;
using System.Globalization;
using System.Resources;
using System.Runtime.Serialization.Formatters.Binary;
using System.Transactions;
using System.Threading;
using System.Windows.Forms;
using System.Xml;
using VelraZo.DMCommon;
using Sage.Messaging;

namespace VelraZo.DMData
{
    using VelraZo.DMData.Resources;

    public abstract class LeaseClient
    {
        #region Fields

        /// <summary>
        /// Interval in milliseconds, as later passed to WaitOne.
        /// </summary>
        protected const Int32 DefaultPulseInterval = 3 * 1000;  // 3 seconds
        Int32 _pulseInterval;
        Boolean pulseStarted = false;
        AutoResetEvent _killThreadEvent = new AutoResetEvent(false);
        IMessageBoard _mb;
        MessageTypeDescriptor _mtd = new MessageTypeDescriptor();
        #endregion

        #region Properties

        public IMessageBoard MessageBoard
        {
            get { return _mb; }
            set { _mb = value; }
        }

        public MessageTypeDescriptor Mtd
        {
            get { return _mtd; }
            set { _mtd = value; }
        }

        #endregion

        #region Constructors

        LeaseClient() { }

        protected LeaseClient(Int32 pulseInterval, string resourceKey)
        {
            _pulseInterval = pulseInterval;
            _mtd["ResourceKey"] = resourceKey;
            _mtd["Machine"] = Environment.MachineName;
            _mtd["User"] = Environment.UserName;
            _mtd["ClientId"] = Guid.NewGuid().ToString();
            // The lease interval advertised is twice the pulse interval, so a 3000 ms pulse sends
            // "6000".
            _mtd["LeaseInterval"] = Convert.ToString(_pulseInterval * 2, CultureInfo.InvariantCulture);
            _mb = ClientLocator.CreateClientMessageBoard();
        }
        #endregion

        #region Protected Methods

        protected void StartPulse()
        {
            // The flag stops a second thread while one runs; once cleared by EndPulse, the loop
            // ending or an error, a later call starts a new thread.
            if (!pulseStarted)
            {
                pulseStarted = true;
                Thread t = new Thread(KeepAliveThreadFunc);
                t.Priority = ThreadPriority.BelowNormal;
                t.IsBackground = true;
                t.Start();
            }
        }

        protected void KeepAliveThreadFunc()
        {
            try
            {
                while (true)
                {
                    // Returns true when EndPulse has set the event and false on timeout; the
                    // auto-reset event is cleared by this wait.
                    Boolean kil = _killThreadEvent.WaitOne(_pulseInterval, false);

                    if (kil)
                    {
                        break;
                    }

                    using (RefCountClient rcc = RefCountClient.GetConfiguredInstance())
                    {
                        _mtd["MethodName"] = "KeepAlive";
                        // Complete is reached only after a successful call with a positive count,
                        // so breaking out or throwing disposes the scope without completing it.
                        using (TransactionScope txscop = new TransactionScope())
                        {
                            string msgResult = rcc.KeepAlive(_mtd["ResourceKey"], (_mtd as MessageTypeDescriptor)["ClientId"]);
                            MessageResponseCollection mrc = new MessageResponseCollection(msgResult);
                            mrc.ThrowExceptionIfErrorExists();

                            IReturnParams rp = mrc.Successes[0].ReturnParams;
                            // The first return value is read as an integer; zero or less ends the
                            // loop and clears the flag so StartPulse can run again.
                            int n = XmlConvert.ToInt32(rp[0].Value);

                            if (n <= 0)
                            {
                                pulseStarted = false;
                                break;
                            }
                            txscop.Complete();
                        }
                    }
                }
            }
            catch (Exception exception)
            {
                pulseStarted = false;
                // Errors are sorted by message text: the two known cases show their own message,
                // and anything else shows a generic message with the exception text.
                if (exception.Message.Contains("DV Impersonation failed"))
                {
                    MessageBox.Show(DMData.msgDVCredentialsExpired, DMData.msgAppName, MessageBoxButtons.OK, MessageBoxIcon.Error);
                    return;
                }
                else if (exception.Message.Contains("TCP error code 10061:")
                    || (exception.InnerException != null && exception.InnerException.ToString().Contains("(503) Server Unavailable.")))
                {
                    MessageBox.Show(DMData.msgRestartIIS, DMData.msgAppName, MessageBoxButtons.OK, MessageBoxIcon.Error);
                    return;
                }
                else
                {
                    MessageBox.Show(string.Format(DMData.msgUnknownErrorInDmThreading, exception.Message), DMData.msgAppName, MessageBoxButtons.OK, MessageBoxIcon.Error);
                }
            }
        }

        protected void EndPulse()
        {
            if (pulseStarted)
            {
                pulseStarted = false;
                _killThreadEvent.Set();
            }
        }

        #endregion
    }
}
