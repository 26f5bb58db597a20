using System;
using EnvDTE;
using Extensibility;
using Microsoft.Office.Core;
using System.Reflection;
using System.Diagnostics;

namespace ISExpDotNetCreateSetupAddIn
{
    public partial class Connect
    {
        #region IDTExtensibility2 OnConnection
        /// <summary>Implements the OnConnection method of the IDTExtensibility2 interface.
        /// Receives notification that the Add-In is being loaded.</summary>
        /// <param term='application'>Root object of the host application.</param>
        /// <param term='connectMode'>Describes how the Add-In is being loaded.</param>
        /// <param term='addInInst'>Object representing this Add-In.</param>
        /// <param term='custom'>Array of parameters that are host application specific.</param>
        /// <devdoc>Adds the menu item to the Tools menu once and hooks the solution events.</devdoc>
        public void OnConnection(object application, ext_ConnectMode connectMode, object addInInst, ref Array custom)
        {
            try
            {
                m_applicationObject = (_DTE)application;
                if (m_bCommandBarAdded == false)
                {
                    CommandBars commandBars = (CommandBars)m_applicationObject.CommandBars;
                    m_commandBarControls = commandBars["Tools"].Controls;
                    m_commandBarControl = m_commandBarControls.Add(MsoControlType.msoControlButton, Missing.Value, Missing.Value, Missing.Value, true);
                    m_commandBarControl.Caption = m_LocRM.GetString("MenuItemCaption");
                    m_bCommandBarAdded = true;
                }
                m_OpenedEventHandler = new _dispSolutionEvents_OpenedEventHandler(Opened);
                m_ClickEventHandler = new _dispCommandBarControlEvents_ClickEventHandler(Click);
                m_AfterClosingEventHandler = new _dispSolutionEvents_AfterClosingEventHandler(AfterClosing);
                m_solnEvents = m_applicationObject.Events.SolutionEvents;
                m_solnEvents.Opened += m_OpenedEventHandler;
                EnableDisableMenuEvents();
            }
            catch (Exception ex)
            {
                Trace.Assert(true, ex.ToString());
            }
        }
        #endregion
        #region Solution Opened Handler
        /// <summary>Called when a solution is opened: enables the menu item and hooks the
        /// handlers that AfterClosing unhooks.</summary>
        public void Opened()
        {
            try
            {
                m_commandBarControl.Enabled = true;
                m_commandBarEvents.Click += m_ClickEventHandler;
                m_solnEvents.AfterClosing += m_AfterClosingEventHandler;
            }
            catch (Exception ex)
            {
                Trace.Assert(true, ex.ToString());
            }
        }
        #endregion
    }
}
