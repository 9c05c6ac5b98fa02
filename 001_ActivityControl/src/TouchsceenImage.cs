/*
 * Two touchscreen images, logo and busy, fixed at zero and one.
 */
namespace ActivityControl
{
    public enum TouchsceenImage
    {
        Logo = 0,
        Busy = 1,
    }
}
