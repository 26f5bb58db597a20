using System;
using EnvDTE;
using Extensibility;
using Microsoft.Office.Core;
using System.Resources;
using System.Reflection;
using System.Diagnostics;
using System.Runtime.InteropServices;
using System.ComponentModel.Design;

namespace ISExpDotNetCreateSetupAddIn
{
    #region Guid and ProgId Attributes
    ///<summary>Type containing the implementation of the <c>IDTExtensibility2</c> interface and the
    ///<c>IDTCommandTarget</c> interface.</summary>
    [GuidAttribute("3CA224EA-EB27-4cf1-AF4E-ECF6AE927DC4"), ProgId("ISExpDotNetCreateSetupAddIn.Connect")]
    #endregion
    public partial class Connect : IDTExtensibility2, IDTCommandTarget
    {
        #region Class Level Fields
        //These fields are used to get information about the
        //menu bars and the menu items added to them
        public const int CHILDID_SELF = 0;
        //Variables used for location and resources
        protected ResourceManager m_LocRM;

        private _DTE m_applicationObject;
        private CommandBarEvents m_commandBarEvents;
        private CommandBarControls m_commandBarControls;
        private CommandBarControl m_commandBarControl;
        private SolutionEvents m_solnEvents = null;
        private bool m_bCommandBarAdded = false;
        private IsExpDotNetLibrary.CISIDE m_ISIDE = null;
        /// <summary>
        /// The handler delegates are kept so AfterClosing and OnDisconnection can unsubscribe them.
        /// </summary>
        _dispSolutionEvents_OpenedEventHandler m_OpenedEventHandler;
        _dispCommandBarControlEvents_ClickEventHandler m_ClickEventHandler;
        _dispSolutionEvents_AfterClosingEventHandler m_AfterClosingEventHandler;
        #endregion

        #region CommandBarControl Event Handlers
        /// <summary>Called when the Create InstallShield Express .NET Setup menu item is clicked.</summary>
        /// <param term='commandBarControl'>The command bar object that is clicked.</param>
        /// <param term='handled'>True if the command bar object was handled.</param>
        /// <param term='CancelDefault'>True if the default processing needs to be cancelled.</param>
        /// <devdoc> This function is used to handle the event when the menu item is clicked.</devdoc>
        public void Click(object commandBarControl, ref bool handled, ref bool cancelDefault)
        {
            try
            {
                // Created on the first click and reused for every later click.
                if (m_ISIDE == null)
                {
                    m_ISIDE = new IsExpDotNetLibrary.CISIDE();
                }
                m_ISIDE.CreateSetup(m_applicationObject);
            }
            catch (Exception ex)
            {
                Trace.Assert(false, ex.ToString());
            }
        }
        #endregion
        #region Solution Event Handlers
        public void AfterClosing()
        {
            try
            {
                m_commandBarControl.Enabled = false;
                // Only Opened stays subscribed after a close, so the click handler and this
                // handler are hooked again only when the next solution opens.
                m_commandBarEvents.Click -= m_ClickEventHandler;
                m_solnEvents.AfterClosing -= m_AfterClosingEventHandler;
            }
            catch (Exception ex)
            {
                Trace.Assert(true, ex.ToString());
            }
        }
        #endregion
        #region IDTExtensibility2 Implementation
        /// <summary>
        /// Gets the click event source for the menu control, then sets the control's state to match
        /// whether a solution is open now.
        /// </summary>
        private void EnableDisableMenuEvents()
        {
            // Kept in a field so AfterClosing can later unhook the click handler from this same
            // event object.
            m_commandBarEvents = (CommandBarEvents)m_applicationObject.Events.get_CommandBarEvents(m_commandBarControl);
            // Handles a solution that is already open at this point, since no Opened event is
            // raised for it.
            if(m_applicationObject.Solution.IsOpen == true)
            {
                Opened();
            }
            else
            {
                m_commandBarControl.Enabled = false;
            }
        }
        /// <summary>Implements the OnDisconnection method of the IDTExtensibility2 interface.
        /// Receives notification that the Add-In is being unloaded.</summary>
        /// <param term='disconnectMode'>Describes how the Add-In is being unloaded.</param>
        /// <param term='custom'>Array of parameters that are host application specific.</param>
        /// <devdoc>This method gets called when the setup .NET Addin is unloaded from VS.</devdoc>
        public void OnDisconnection(Extensibility.ext_DisconnectMode disconnectMode, ref Array custom)
        {
            try
            {
                // If any of these fields was never set, the call throws and the empty catch skips
                // the steps after it.
                m_solnEvents.AfterClosing -= m_AfterClosingEventHandler;
                m_solnEvents.Opened -= m_OpenedEventHandler;
                m_commandBarControl.Enabled = false;
                m_commandBarEvents.Click -= m_ClickEventHandler;
            }
            catch (Exception)  //If does not exist no need to throw error.
            {
            }
        }      
        /// <summary>Implements the OnAddInsUpdate method of the IDTExtensibility2 interface.
        ///  Receives notification when the collection of Add-Ins has changed.</summary>
        /// <param term='custom'>Array of parameters that are host application specific.</param>
        /// <devdoc>This method gets called when some addin gets updated.</devdoc>  
        public void OnAddInsUpdate(ref System.Array custom)
        {
        }
        /// <summary>Implements the OnStartupComplete method of the IDTExtensibility2 interface.
        /// Receives notification that the host application has completed loading.</summary>
        /// <param term='custom'>Array of parameters that are host application specific.</param>
        /// <devdoc>This method gets called when the VS loads up after the Addin gets loaded.</devdoc> 
        public void OnStartupComplete(ref System.Array custom)
        {
        }

        /// <summary>Implements the OnBeginShutdown method of the IDTExtensibility2 interface.
        /// Receives notification that the host application is being unloaded.</summary>
        /// <param term='custom'>Array of parameters that are host application specific.</param>
        public void OnBeginShutdown(ref System.Array custom)
        {
        }
        #endregion

        #region IDTCommandTarget Implementation
        /// <summary>Implements the QueryStatus method of the IDTCommandTarget interface.
        /// This is called when the command's availability is updated.</summary>
        /// <param term='commandName'>The name of the command to determine state for.</param>
        /// <param term='neededText'>Text that is needed for the command.</param>
        /// <param term='status'>The state of the command in the user interface.</param>
        /// <param term='commandText'>Text requested by the neededText parameter.</param>
        public void QueryStatus(string commandName, vsCommandStatusTextWanted neededText, ref vsCommandStatus status, ref object commandText)
        {
            //The status of the menu item will be updated everytime QueryStatus event happens.
            if (neededText == vsCommandStatusTextWanted.vsCommandStatusTextWantedNone)
            {
                // The full command name is the ProgId, "ISExpDotNetCreateSetupAddIn.Connect", plus
                // "." and the command's own name. It must match the ProgId attribute above.
                if (commandName == "ISExpDotNetCreateSetupAddIn.Connect.ISExpDotNetCreateSetupAddIn")
                {
                    // This reports the command as enabled whether or not a solution is open. The
                    // menu control's Enabled flag tracks the solution state.
                    status = vsCommandStatus.vsCommandStatusEnabled | vsCommandStatus.vsCommandStatusSupported;
                }
            }
        }
        #endregion
        #region Construction and Initialization
        /// <summary>Constructor for the Connect object. Creates a new instance of the Connect class.</summary>
        public Connect()
        {
            try
            {
                //Set the m_bCommandBarAdded. It tells the commandBarControl is added to the Tool Menu or not.
                m_bCommandBarAdded = false;
                // The base name must match the embedded resource's name in this assembly, or
                // lookups through m_LocRM fail.
                m_LocRM = new ResourceManager("ISExpDotNetCreateSetupAddIn.ISDotNetCreateResource", typeof(Connect).Assembly);
            }
            catch (Exception ex)
            {
                Trace.Assert(true, ex.ToString());
            }
        }
        #endregion
        #region IDTCommandTarget Members
        public void Exec(string commandName, vsCommandExecOption executeOption, ref object varIn, ref object varOut, ref bool handled)
        {
            handled = false;
            if (executeOption == vsCommandExecOption.vsCommandExecOptionDoDefault)
            {
                // Uses the same full command name as QueryStatus. Any other command or execute
                // option leaves handled false.
                if (commandName == "ISExpDotNetCreateSetupAddIn.Connect.ISExpDotNetCreateSetupAddIn")
                {
                    handled = true;
                    return;
                }
            }
        }

        #endregion
    }
}
