/*
 * Contract for adding an object under a parent Guid and removing one by Guid.
 */
using _3S.CoDeSys.Core.Components;
using System;
using SyviNia;
using System.Windows.Forms;
using _3S.CoDeSys.Core.Objects;

namespace DeviceConfigurationEditor.Controller.Api
{
    interface ICommon
    {
        void RemoveObject(Guid guidparaent);
        void AddObject(System.Guid guidparaent, IObject Device);
    }
}
