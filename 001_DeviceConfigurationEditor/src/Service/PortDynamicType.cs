namespace DeviceConfigurationEditor.Service
{
    /// <summary>
    /// Values of the device file's port attribute dynamicSymbol_enum (Port.dynamicSymbolEnum).
    /// </summary>
    public enum PortDynamicType
    {
        noDynamic = 0,      // fixed port
        dynamicEwIO = 1,    // present only with ED (left) expansion modules
        dynamicBdIO = 2,    // present only with a BD (middle) board
    }
}
