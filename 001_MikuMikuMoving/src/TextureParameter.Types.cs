/*
 * Delegate for handlers that receive one TextureParameter as their only argument.
 */
namespace MikuMikuMoving
{
    using System.Drawing.Imaging;

    internal delegate void TextureParameterHandler(TextureParameter param);
}
