/*
 * Phases a camera shake passes through, from fading in to inactive.
 */
namespace EZCameraShake
{
    public enum CameraShakeState
    {
        FadingIn,
        FadingOut,
        Sustained,
        Inactive
    }
}
