/*
 * Wraps the host's save command: it sets CommonClass.IsBuildAndSaveMode for the duration of the
 * built-in save and clears it afterwards, while enabling is left to the host command.
 */
using DeviceConfigurationEditor.Controller;
using DeviceConfigurationEditor.Override;
using System;
using _3S.CoDeSys;
using _3S.CoDeSys.Core.Commands;
using _3S.CoDeSys.Core.Components;

namespace DeviceConfigurationEditor.OverrideCommand
{
    /// <summary>
    /// 命令 保存命令
    /// <version>V1.0.0.0</version>
    /// </summary>
    [TypeGuid("{3A6AFAB8-E6BD-44C7-AEBF-5B843E65FACE}")]
    public class FileSaveCommand : MyCommandCustomize
    {
        #region override

        public override void ExecuteBatch(string[] arguments, ICommand originalCommand)
        {
            CommonClass.IsBuildAndSaveMode = true;
            // The finally block clears the flag even when the save throws, so the mode never stays
            // on after a failed save.
            try
            {
                originalCommand.ExecuteBatch(arguments);
            }
            finally
            {
                CommonClass.IsBuildAndSaveMode = false;
            }
        }

        public override bool GetEnabled(ICommand originalCommand)
        {
            return originalCommand.Enabled;
        }
        #endregion

        #region FileSaveOperator

        public override Guid OriginalCommandGuid
        {
            // A new Guid is parsed from the string constant on every read.
            get { return new Guid(FILESAVE_COMMAND_GUID); }
        }
        private readonly string FILESAVE_COMMAND_GUID = "{0e1415d3-e28c-46ec-93b1-10a1d470f9df}";
        #endregion
    }
}
