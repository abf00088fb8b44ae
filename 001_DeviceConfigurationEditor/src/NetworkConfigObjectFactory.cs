/*
 * Creates NetworkConfigAccess objects for the host's object framework by implementing
 * IObjectFactory, and supplies the name, icons, namespace and base name that go with them. Both
 * Create overloads end in the parameterless one, which builds a fresh NetworkConfigAccess each
 * call. One NetWorkConfigForm held in a static field serves as the wizard page for every factory
 * instance, so whatever state that form keeps persists between uses.
 */
using System;
using System.Windows.Forms;
using System.ComponentModel;
using _3S.CoDeSys.Core.Objects;
using _3S.CoDeSys.Core.Components;
using System.Drawing;
using System.Drawing.Design;
using _3S.CoDeSys.Core.Engine;
using _3S.CoDeSys.DeviceObject;
using _3S.CoDeSys.Utilities;
using _3S.CoDeSys.Core.Online;
using System.ComponentModel.Design;
using _3S.CoDeSys.ApplicationObject;
using System.Xml.Schema;
using System.Runtime.InteropServices;


namespace DeviceConfigurationEditor
{
    [TypeGuid("{82FCF25D-C019-4AC0-BB4B-80F057C2A5F6}")]
    public class NetworkConfigObjectFactory : _3S.CoDeSys.Core.Objects.IObjectFactory
    {
        /// <summary>
        /// Returns false for every parent object, whatever its type.
        /// </summary>
        public bool AcceptsParentObject(_3S.CoDeSys.Core.Objects.IObject parentObject)
        {
            return false;
        }

        /// <summary>
        /// Batch arguments are ignored, so batch and interactive creation yield the same kind of
        /// object.
        /// </summary>
        public _3S.CoDeSys.Core.Objects.IObject Create(string[] stBatchArguments)
        {
            return Create();
        }

        public _3S.CoDeSys.Core.Objects.IObject Create()
        {
            return new NetworkConfigAccess();
        }

        public string Name
        {
            // Text comes from the Res resource class rather than a literal.
            get { return DeviceConfigurationEditor.Util.Res.NetworkConfiguration; }
        }

        public string Description
        {
            get { return "Create a new DeiveHardWare text object"; }
        }

        public System.Drawing.Icon SmallIcon
        {
            get { return global::DeviceConfigurationEditor.Properties.Resources.networksmall; }
        }

        public System.Drawing.Icon LargeIcon
        {
            // Reuses the small icon, so both sizes show the same image.
            get { return SmallIcon;  }
        }

        public System.Type ObjectType
        {
            get { return typeof(NetworkConfigAccess); }
        }

        public System.Type[] EmbeddedObjectTypes
        {
            // Null rather than an empty array; no embedded types are declared.
            get { return null; }
        }

        public System.Guid Namespace
        {
            get { return Common.GUID_POUNAMESPACE; }
        }

        public string ObjectBaseName
        {
            get { return "SimpleText"; }
        }

        /// <summary>
        /// Does nothing after creation; the project handle and object GUID go unused.
        /// </summary>
        public void ObjectCreated(int nProjectHandle, System.Guid guidObject)
        {
            
        }     

        /// <summary>
        /// Built once at type initialization and shared by all factory instances; it is public and
        /// not readonly, so other code can replace it.
        /// </summary>
        public static NetWorkConfigForm _wizardDialog = new NetWorkConfigForm();

        public Control WizardPage
        {
            get { return _wizardDialog; }
        }


        public Control ObjectNameControl
        {
            // Null, so the factory offers no control of its own for naming the object.
            get { return null; }
        }
    }
}
