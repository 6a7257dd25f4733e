/*
 * Target platforms, with Other first as the default zero value.
 */
namespace com.biz.brarivan.cloud.model
{
    public enum BrarivanTargetPlatform
    {
        Other,
        iOS,
        Android,
        WinPhone,
        Windows,
        MacOS
    }
}
