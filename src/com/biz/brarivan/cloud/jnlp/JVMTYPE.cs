/*
 * Four JVM kinds, JVM16 through JVM110, in declared order.
 */
namespace com.biz.brarivan.cloud.jnlp
{
    public enum JVMTYPE
    {
        JVM16,
        JVM18,
        JVM19,
        JVM110
    }
}
