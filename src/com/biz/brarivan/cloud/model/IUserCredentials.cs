/*
 * Declares a single readable and writable user name string, usr.
 */
namespace com.biz.brarivan.cloud.model
{
    public interface IUserCredentials
    {
        string usr { get; set; }
    }
}
