/*
 * Values start at 1, so a default of 0 matches no member.
 */
namespace Com.Bc.Lib.Ing
{
    public enum EnumNetSocketKind
    {
        LISTENER = 1,
        SERVER,
        CLIENT,
        UNKNWON = 99
    }
}
