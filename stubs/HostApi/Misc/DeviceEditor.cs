// Stand-in for the host IDE's API (device editor): not the IDE's code.
using _3S.CoDeSys.DeviceObject;

namespace _3S.CoDeSys.DeviceEditor
{
    /// <summary>An editor page of the device editor that edits one connector of the device.</summary>
    public interface IConnectorEditor
    {
        int ConnectorId { get; }
        IConnectorEditorFrame ConnectorEditorFrame { get; }
    }

    /// <summary>The device editor that holds the connector editors.</summary>
    public interface IConnectorEditorFrame
    {
        IConnector GetConnector(int nConnectorId, bool bToModify);
    }
}
