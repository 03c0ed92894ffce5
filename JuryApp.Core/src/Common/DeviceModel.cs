/*
 * Lists six iPhone models, ANDROID_TAB and Unknown, numbered 0 to 7 in order.
 */
namespace JuryApp.Core.Common
{
    /// <summary>
    /// Devices IPhone models
    /// </summary>
    public enum DeviceModel
    {
        iPhone5,
        iPhone8,
        iPhone8Plus,
        iPhoneXR,
        iPhoneX,
        iPhoneXSMax,
        ANDROID_TAB,
        Unknown
    }
}
