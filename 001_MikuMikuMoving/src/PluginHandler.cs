/*
 * Delegate passing a PluginProxy, and plugin kinds as bit flags: Command | Resident is 0xC0.
 */
namespace MikuMikuMoving
{
    internal delegate void PluginHandler(PluginProxy plugin);

    internal enum PluginType
    {
        None = 0,
        Save = 1,
        Control = 2,
        Command = 0x40,
        Resident = 0x80
    }
}
