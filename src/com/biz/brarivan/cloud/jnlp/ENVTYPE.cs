/*
 * Two environment values, TST8 and PROD, in that declared order.
 */
namespace com.biz.brarivan.cloud.jnlp
{
    public enum ENVTYPE
    {
        TST8,
        PROD
    }
}
