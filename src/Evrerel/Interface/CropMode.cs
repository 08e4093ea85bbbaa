/*
 * Five crop modes; CropAll is zero, so it is the default value.
 */
namespace Evrerel.Interface
{
    public enum CropMode {
        CropAll,
        CropX,
        CropY,
        HorizontalBanner,
        StoreBanner
    }
}
