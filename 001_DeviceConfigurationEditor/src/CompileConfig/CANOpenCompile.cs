/*
 * Adds nothing; ExecuteBatch runs only the shared CompileClass port checks.
 */
namespace DeviceConfigurationEditor.CompileConfig
{
    public class CANOpenCompile:CompileClass
    {
        public override void ExecuteBatch()
        {
            base.ExecuteBatch();
        }
    }
}
