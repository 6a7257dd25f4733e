/*
 * Declares lookup of a string resource by its identifier.
 */
namespace com.biz.brarivan.cloud.model
{
    public interface IResources
    {
        string getString(string idres);
    }
}
