/*
 * UI widget kinds from None through Button, numbered 0 to 11 by member order.
 */
namespace MikuMikuMoving
{
    using System;

    internal enum UIType
    {
        None,
        Slider,
        Spinner,
        Color,
        Grayscale,
        Numeric,
        String,
        Texture,
        Direction,
        Checkbox,
        Object,
        Button
    }
}
