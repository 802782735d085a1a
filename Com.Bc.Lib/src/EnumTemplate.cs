/*
 * Declares an enum whose single member implicitly has value zero.
 */
namespace Com.Bc.Lib {
    public enum EnumTemplate {
        TEMPLAGE_0,
    };
}
