/*
 * Delegate passing a model file and the index of a texture.
 */
namespace MikuMikuMoving
{
    using System.Drawing.Imaging;

    internal delegate void TextureWatcherHandler(ModelFile model, int TextureIndex);
}
