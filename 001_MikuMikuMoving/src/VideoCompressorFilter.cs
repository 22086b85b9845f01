/*
 * Compressor filter entry: a COM IMoniker, a display name and a settings-form flag.
 */
namespace MikuMikuMoving
{
    using System.Runtime.InteropServices.ComTypes;

    internal struct VideoCompressorFilter
    {
        public IMoniker moniker;
        public string Name;
        public bool existSettingForm;
    }
}
