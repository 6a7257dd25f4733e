/*
 * Device idioms, with Unsupported first as the default zero value.
 */
namespace com.biz.brarivan.cloud.model
{
    public enum BrarivanTargetIdiom
    {
        Unsupported,
        Phone,
        Tablet,
        Desktop
    }
}
