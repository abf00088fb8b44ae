/*
 * Adds a context-menu command that collapses an application and everything below it in the
 * navigator. It appears only in the context menu of a navigator showing one particular structured
 * view, and only while the primary project has an active application. On execution it climbs from
 * the first selected node to the nearest application, falling back to the project's active
 * application. It then collapses that node and, recursively, all of its descendants. Any exception
 * during execution is shown as a warning instead of propagating.
 */
using System;
using System.Drawing;
using System.Windows.Forms;

using _3S.CoDeSys.ApplicationObject;
using _3S.CoDeSys.Core.Commands;
using _3S.CoDeSys.Core.Components;
using _3S.CoDeSys.Core.Objects;
using _3S.CoDeSys.NavigatorControl;
using DeviceConfigurationEditor.Util;
using _3S.CoDeSys.Core;

namespace DeviceConfigurationEditor.OverrideCommand
{
	[TypeGuid("{6A353D9E-D726-46A4-B0AA-6A85D65A420A}")]
	public class ApplicationCollapseCommand : IStandardCommand
	{
        #region IStandardCommand Members

        /// <summary>
        /// No batch arguments are produced, and ExecuteBatch ignores the arguments it receives.
        /// </summary>
        public string[] CreateBatchArguments()
        {
            return new string[] { }; 
        }

        public void AddedToUI() { }
        public string[] BatchCommand
        {
            get { return new string[] { }; }
        }


        private static readonly Guid GUID_OBJECTCOMMANDCATEGORY = new Guid("{02ABB186-7154-49dd-9B61-6357AC0D60EE}");

        public Guid Category
        {
            get { return GUID_OBJECTCOMMANDCATEGORY; }
        }

        public string Description
        {
            get { return Res.strCollpaseAppCmdName; }
        }

        public bool Enabled
        {
            get { return true; }
        }

        private Guid GetCollapsedApplication(INavigatorControl7 deviceControl)
        {
            ISVNode[] selectedNodes = deviceControl.SelectedSVNodes;
            Guid applicationGuid = Guid.Empty;
            if (selectedNodes != null && selectedNodes.Length != 0)
            {
                // Only the first selected node is used. The walk stops at the node itself or the
                // first ancestor whose type implements IApplicationObject; for a node two levels
                // under an application it steps up twice and returns that application's guid.
                ISVNode selectedNode = selectedNodes[0];
                while (selectedNode != null)
                {
                    if (typeof(IApplicationObject).IsAssignableFrom(selectedNode.ObjectType))
                    {
                        applicationGuid = selectedNode.ObjectGuid;
                        break;
                    }
                    selectedNode = selectedNode.Parent;
                }
            }
            // When nothing is selected or no application lies above the node, the project's active
            // application is used instead.
            if (applicationGuid == Guid.Empty)
                applicationGuid = SystemInstances.Engine.Projects.PrimaryProject.ActiveApplication;

            return applicationGuid;
        }

		public void ExecuteBatch(string[] arguments)
		{
			try
			{
				INavigatorControl7 deviceControl = (SystemInstances.Engine.Frame.ActiveView as INavigatorControl7);
				// IsVisible only requires INavigatorControl, so a view without INavigatorControl7
				// shows the command, but executing it then does nothing.
				if (deviceControl == null)
				{
					return;
				}

				Guid applicationGuid = GetCollapsedApplication(deviceControl);

				IStructuredView structuredView = SystemInstances.ObjectMgr.GetStructuredView(SystemInstances.Engine.Projects.PrimaryProject.Handle, deviceControl.StructuredViewGuid);
                CollapseObject(deviceControl, structuredView, applicationGuid);                
			}  
			catch(Exception ex)
			{
				SystemInstances.Engine.MessageService.Warning(ex.Message);
			}
		}


        private void CollapseObject(INavigatorControl7 deviceControl, IStructuredView structuredView, Guid parentObjGuid)
		{
			// The parent is collapsed before recursing, so each node is collapsed ahead of its
			// children, which come from the structured view by guid.
			deviceControl.Collapse(parentObjGuid);
            foreach (ISVNode node in structuredView.GetNode(parentObjGuid).Children)
            {
                CollapseObject(deviceControl, structuredView, node.ObjectGuid);
            }
		}

		public bool IsVisible(bool bContextMenu)
		{
			// Visible only from the context menu, and only when an active application exists and
			// the active navigator's structured view guid equals the constant below.
			return (bContextMenu && 
                    SystemInstances.Engine.Projects.PrimaryProject != null &&
                    SystemInstances.Engine.Projects.PrimaryProject.ActiveApplication != Guid.Empty &&
                    SystemInstances.Engine.Frame.ActiveView != null &&
					typeof(INavigatorControl).IsAssignableFrom(SystemInstances.Engine.Frame.ActiveView.GetType()) &&
					 (SystemInstances.Engine.Frame.ActiveView as INavigatorControl).StructuredViewGuid == new Guid("{D9B2B2CC-EA99-4c3b-AA42-1E5C49E65B84}"));
		}

        public Icon LargeIcon
        {
            get { return null; }
        }

        public string Name
        {
            get { return Res.strCollpaseAppCmdName; }
        }

        public void RemovedFromUI()
        { }

        /// <summary>
        /// Both icons are null; the tooltip repeats the description, which uses the same resource
        /// string as Name.
        /// </summary>
        public Icon SmallIcon
        {
            get { return LargeIcon; }
        }

        public string ToolTipText
        {
            get { return Description; }
        }

        #endregion
    }
}
