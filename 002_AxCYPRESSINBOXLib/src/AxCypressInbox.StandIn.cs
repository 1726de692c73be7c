using System;
using System.ComponentModel;
using System.Windows.Forms;
using CypressViewerControls;

namespace AxCYPRESSINBOXLib
{
    /// <summary>
    /// When no ActiveX control can be created (always under Mono, whose AxHost hosts none; on
    /// Windows when the control is not registered), the wrapper hosts the plain stand-in control
    /// of stubs/CypressViewerControls in its place: the property and method proxies reach it
    /// through ocx, and its events come back through the event multicaster.
    /// </summary>
    public partial class AxCypressInbox : ISupportInitialize
    {
        private CypressInboxStandIn standIn;

        /// <summary>The stand-in control in use, or null while an ActiveX control is hosted.</summary>
        public CypressInboxStandIn StandIn { get { return standIn; } }

        void ISupportInitialize.BeginInit()
        {
            BeginInit();
        }

        /// <summary>
        /// After AxHost's EndInit, which on Windows creates the parent's handle and with it the
        /// ActiveX control, the properties must be usable: without a control the stand-in serves.
        /// </summary>
        void ISupportInitialize.EndInit()
        {
            EndInit();
            if (ocx == null)
                UseStandIn();
        }

        private void UseStandIn()
        {
            if (standIn != null)
                return;
            standIn = new CypressInboxStandIn();
            standIn.Dock = DockStyle.Fill;
            ocx = standIn;
            // As CreateSink does, but advised to the stand-in: an AxHost.ConnectionPointCookie
            // fails on it (and under Mono its finalizer then throws).
            eventMulticaster = new AxCypressInboxEventMulticaster(this);
            standIn.Advise(eventMulticaster);
            Controls.Add(standIn);
        }

        protected override void CreateHandle()
        {
            if (standIn == null)
            {
                try
                {
                    base.CreateHandle();
                    return;
                }
                catch (Exception)
                {
                    UseStandIn();
                }
            }
            StandInHost.CreateHandle(this);
        }

        protected override void OnHandleCreated(EventArgs e)
        {
            if (standIn == null) base.OnHandleCreated(e); else StandInHost.OnHandleCreated(this, e);
        }

        protected override void SetVisibleCore(bool value)
        {
            if (standIn == null) base.SetVisibleCore(value); else StandInHost.SetVisibleCore(this, value);
        }

        protected override void WndProc(ref Message m)
        {
            if (standIn == null) base.WndProc(ref m); else StandInHost.WndProc(this, ref m);
        }

        protected override void OnLostFocus(EventArgs e)
        {
            if (standIn == null) base.OnLostFocus(e); else StandInHost.OnLostFocus(this, e);
        }

        public override bool PreProcessMessage(ref Message msg)
        {
            return standIn == null ? base.PreProcessMessage(ref msg) : StandInHost.PreProcessMessage(this, ref msg);
        }

        protected override bool ProcessMnemonic(char charCode)
        {
            return standIn == null ? base.ProcessMnemonic(charCode) : StandInHost.ProcessMnemonic(this, charCode);
        }

        protected override bool IsInputChar(char charCode)
        {
            return standIn == null ? base.IsInputChar(charCode) : StandInHost.IsInputChar(this, charCode);
        }
    }
}
