/*
 * Delegate for callbacks that take no arguments and return nothing.
 */
namespace MikuMikuMoving
{
    internal delegate void NoArgsEventHandler();
}
