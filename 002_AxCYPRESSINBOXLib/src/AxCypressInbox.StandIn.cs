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

        protected override bool HostsStandIn
        {
            get { return standIn != null; }
        }

        protected override void UseStandIn()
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
    }
}
