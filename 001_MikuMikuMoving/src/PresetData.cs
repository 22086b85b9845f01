/*
 * Named preset of width, height, frame rate and an Enable flag, filled by the constructor and
 * editable through its public properties.
 */
using Microsoft.Win32;

namespace MikuMikuMoving
{
    /// <summary>
    /// プリセットに保存する情報
    /// </summary>
    class PresetData
    {
        public string Name { get; set; }
        public int Width { get; set; }
        public int Height { get; set; }
        public float FPS { get; set; }
        public bool Enable { get; set; }
        
        public PresetData(string _name, int _width, int _height, float _fps, bool enable)
        {
            Name = _name;
            Width = _width;
            Height = _height;
            FPS = _fps;
            Enable = enable;
        }
    }
}
