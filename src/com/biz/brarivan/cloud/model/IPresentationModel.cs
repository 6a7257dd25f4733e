/*
 * Declares a string preference lookup by key, with a fallback value.
 */
namespace com.biz.brarivan.cloud.model
{
    public interface IPresentationModel
    {
        string getPrefString(string qualifier, string defvalue);
    }
}
