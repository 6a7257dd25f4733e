/*
 * Three SMC states: OFF, ON and PILOT, in that order.
 */
namespace com.biz.brarivan.cloud.jnlp
{
    public enum SMCTYPE
    {
        OFF,
        ON,
        PILOT
    }
}
